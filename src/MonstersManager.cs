/*
 * Hides every panel, then shows a short random string drawn from one of three character sets on a
 * single randomly picked panel. Panels 0 and 1 serve the horizontal variants and panels 2 and 3
 * the vertical ones, so the Panels array needs at least four entries.
 */
using System;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Assets.Scripts.MonoBehaviour;
using System.Collections.Generic;

public class MonstersManager : Engine
{
    public TweenPanel[] Panels;
	
    static readonly char[] Monsters = "abcdefghijklmnopqrstuvwxyz1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
	static readonly char[] HappyMonsters = "cdefijmpqs266CDEFIJMPQS".ToCharArray();
	static readonly char[] SadMonsters = "bmnortuvx1389BMNORTUVX".ToCharArray();
	
    public void Start()
    {
		HideMonsters();		
    }

    public void ShowRandomMonstersHorizontal()
    {
        ShowRandomMonsters(horizontal: true, vertical: false, chars: Monsters);
    }

    public void ShowRandomMonstersVertical()
    {
        ShowRandomMonsters(horizontal: false, vertical: true, chars: Monsters);
    }

	public void ShowHappyMonstersVertical()
	{
		ShowRandomMonsters(horizontal: false, vertical: true, chars: HappyMonsters);
	}

	public void ShowSadMonstersVertical()
	{		
		ShowRandomMonsters(horizontal: false, vertical: true, chars: SadMonsters);
	}

	public void HideMonsters()
	{
		foreach(var panel in Panels) panel.Hide();
	}

    void ShowRandomMonsters(bool horizontal, bool vertical, IList<char> chars)
    {
        // At least one orientation must be requested, or there would be no panel to choose from.
        Contract.Assert(horizontal || vertical, string.Empty);

        HideMonsters();

        var random = new CryptoRandom();      
        var panels = new List<TweenPanel>();
        
        if (horizontal) { panels.Add(Panels[0]); panels.Add(Panels[1]); }
        if (vertical) { panels.Add(Panels[2]); panels.Add(Panels[3]); }

        var panel = panels[random.Next(0, panels.Count)];
        var monstersCount = random.Next(1, 4);
	    var message = string.Empty;
		var offsets = new[] { -180, -80, 80, 180 };
		var offset = offsets[random.Next(offsets.Length)];
		// The label sits 42 units in from the panel's edge, at a random offset along it. A Left
		// panel with offset 80 puts it at (42, 80), a Top panel at (80, −42), and any other side
		// at (offset, 42).
		Vector2 position = panel.PanelTweenPosition == PanelTweenPosition.Left ? new Vector2(42f, offset) :
			panel.PanelTweenPosition == PanelTweenPosition.Right ? new Vector2(-42f, offset) :
				panel.PanelTweenPosition == PanelTweenPosition.Top ? new Vector2(offset, -42f) :
					new Vector2(offset, 42f);

        // Characters are drawn independently, so the same one can repeat.
        for (var i = 0; i < monstersCount; i++)
			message += chars[random.Next(chars.Count)];

		var label = panel.GetComponentInChildren<UILabel>();
		label.SetLocalizedText(message);
		label.transform.localPosition = position;
		panel.Show();
    }
}
