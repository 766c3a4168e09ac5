using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Magneto : Default
{
    public override void ActivateExtension(bool activate)
    {
        base.ActivateExtension(activate);

        // On deactivation the magnets stay as children; the base class hides them.
        if (!activate) return;

        // Removes earlier magnets so repeated activation does not stack them.
        foreach (var bubble in GetComponentsInChildren<BubbleMagneto>())
            Destroy(bubble.gameObject);
            
        var rubyRight = PrefabsHelper.InstantiateBubble(BubbleType.Strawberry, BubbleAbility.Magneto);
        var sapphireLeft = PrefabsHelper.InstantiateBubble(BubbleType.Blueberry, BubbleAbility.Magneto);

        rubyRight.transform.parent = sapphireLeft.transform.parent = transform;
        rubyRight.transform.localPosition = new Vector2(2, 8);
        sapphireLeft.transform.localPosition = new Vector2(6, 4);
        rubyRight.transform.localScale = sapphireLeft.transform.localScale = 2 * Vector3.one;
        // Position is frozen so the magnets stay fixed, while rotation stays free.
        rubyRight.rigidbody.constraints = sapphireLeft.rigidbody.constraints = RigidbodyConstraints.FreezePosition;

        // The ability is overwritten after spawning with Magneto, turning one magnet into Ruby and
        // the other into Sapphire.
        rubyRight.GetComponent<Bubble>().Ability = BubbleAbility.Ruby;
        sapphireLeft.GetComponent<Bubble>().Ability = BubbleAbility.Sapphire;

		foreach (var item in new[] { rubyRight, sapphireLeft })
        {
            var light = item.GetComponentInChildren<Light>();
            // The Halo component is looked up by its type name string.
            var halo = (Behaviour)item.transform.FindChild("Halo").GetComponent("Halo");
            light.enabled = true; light.range = 3; light.intensity = 2;
            halo.enabled = false;
            item.GetComponent<BubbleMagneto>().Power = 100;
        }
    }
}
