/*
 * While the level is active, health and mana drain on each fixed step. When either drops below
 * zero, the round ends through the Timer's time-left event. Both values are drawn as bars resized
 * by tweens.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public class HealthMana : Default
{
	public TweenPanel HealthPanel;
	public TweenPanel ManaPanel;
	public UISprite HealthSprite;
	public UISprite ManaSprite;
    public float Health;
    public float Mana;
    
    public void Start()
    {
        base.Start();
        HealthPanel.Hide(0);
        ManaPanel.Hide(0);
    }

    public void FixedUpdate()
    {
        if (!Active) return;

	    const float drain = 1f/8;

	    Health -= drain;
		Mana -= drain;
		if (Health < 0 || Mana < 0) Finder.FindObjectOfType<Timer>().ForceTimeLeftEvent();
		// Clamping happens after the check, so 0.1 − 0.125 = −0.025 fires the event and the value
		// is then raised back to 0.1. The caps are 128 and 64.
		Health = Mathf.Max(Mathf.Min(Health, 128f), 0.1f);
		Mana = Mathf.Max(Mathf.Min(Mana, 64f), 0.1f);
		UpdateSprites();
    }

    public override void ActivateExtension(bool activate)
    {
	    base.ActivateExtension(activate);
        if (activate)
        {
			base.ActivateExtension(true); HealthPanel.Show(); ManaPanel.Show(); Health = 128; Mana = 64; UpdateSprites(0);
        }
		else
        {
			HealthPanel.Hide(); ManaPanel.Hide(); 
        }
    }

	public void UpdateSprites(float delay = 0.4f)
	{
		// Widths of 2×Health and 4×Mana make both full bars 256 units wide.
		TweenScale.Begin(HealthSprite.gameObject, delay, new Vector3(2 * Health, HealthSprite.transform.localScale.y, HealthSprite.transform.localScale.z));
		TweenScale.Begin(ManaSprite.gameObject, delay, new Vector3(4 * Mana, ManaSprite.transform.localScale.y, ManaSprite.transform.localScale.z));
	}
}
