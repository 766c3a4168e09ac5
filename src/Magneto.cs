/*
 * On activation, the magneto bubbles under this level are replaced with a fresh pair, one
 * strawberry and one blueberry. Both are parented here at fixed local positions, doubled in size
 * and pinned in place. They get the Ruby and Sapphire abilities, their child light is switched on
 * in place of the halo, and their magnet power is set to 100.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Magneto : Default
{
    public override void ActivateExtension(bool activate)
    {
        base.ActivateExtension(activate);

        if (!activate) return;

        // Removing the earlier pair keeps repeated activations from stacking magnets.
        foreach (var magnet in GetComponentsInChildren<BubbleMagneto>())
            Destroy(magnet.gameObject);
            
        var ruby = PrefabsHelper.InstantiateBubble(BubbleType.Strawberry, BubbleAbility.Magneto);
        var sapphire = PrefabsHelper.InstantiateBubble(BubbleType.Blueberry, BubbleAbility.Magneto);

        ruby.transform.parent = sapphire.transform.parent = transform;
        ruby.transform.localPosition = new Vector2(2, 8);
        sapphire.transform.localPosition = new Vector2(6, 4);
        ruby.transform.localScale = sapphire.transform.localScale = 2 * Vector3.one;
        // FreezePosition holds both bubbles in place while leaving rotation free.
        ruby.rigidbody.constraints = sapphire.rigidbody.constraints = RigidbodyConstraints.FreezePosition;

        ruby.GetComponent<Bubble>().Ability = BubbleAbility.Ruby;
        sapphire.GetComponent<Bubble>().Ability = BubbleAbility.Sapphire;

		foreach (var item in new[] { ruby, sapphire })
        {
            var light = item.GetComponentInChildren<Light>();
            var halo = (Behaviour)item.transform.FindChild("Halo").GetComponent("Halo");
            light.enabled = true; light.range = 3; light.intensity = 2;
            halo.enabled = false;
            item.GetComponent<BubbleMagneto>().Power = 100;
        }
    }
}
