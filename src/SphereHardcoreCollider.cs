/*
 * On contact, moves a bubble out along the line from this sphere's centre until the two centres
 * are Radius plus half the bubble's Size apart.
 */
using Assets.Scripts.Helpers;
using UnityEngine;

public class SphereHardcoreCollider : Engine
{
    public float Radius;

    public void OnCollisionEnter(Collision collision)
    {
        var bubble = collision.collider.GetComponent<Bubble>();

        if (bubble != null)
        {
            var distance = Radius + bubble.Size / 2;
            bubble.transform.position = transform.position + (bubble.transform.position - transform.position).normalized * distance;
        }
    }
}
