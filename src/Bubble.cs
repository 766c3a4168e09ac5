using Assets.Scripts.Enums;
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public BubbleType Type;
    public BubbleAbility Ability;

    /// <summary>
    /// The bubble's diameter, kept as its scale on every axis.
    /// </summary>
    public float Size
    {
        get { return transform.localScale.x; }
        set { transform.localScale = value * Vector3.one; }
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the explosion's ripple over the bubble.
    /// </summary>
    public void ForceExplode()
    {
        Engine.InterfaceManager.CreateWave(transform.position, 1f);
    }
}
