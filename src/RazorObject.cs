/*
 * Destroys any bubble that hits this object, passing the Explosion value that Game computes for
 * that single bubble.
 */
using System.Collections.Generic;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public class RazorObject : Engine
{
    public void OnCollisionEnter(Collision collision)
    {
        var bubble = collision.collider.GetComponent<Bubble>();

        if (bubble != null)
            Engine.Game.DestroyBubbles(new List<Bubble> { bubble }, true, Engine.Game.GetActionScoreData(new[] { bubble }).Explosion);
    }
}
