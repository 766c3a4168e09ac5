using System.Linq;
using Assets.Scripts.Enums;
using UnityEngine;

public class BubbleMagneto : MonoBehaviour
{
    public float Power;

    /// <summary>
    /// While a round runs, pulls each pooled bubble of this bubble's fruit with Power / distance².
    /// </summary>
    public void FixedUpdate()
    {
        if (Engine.Game.State != GameState.Running)
            return;

        var type = GetComponent<Bubble>().Type;
        foreach (var bubble in Game.Pool.Where(i => i.Type == type))
        {
            var pull = transform.position - bubble.transform.position;
            bubble.rigidbody.AddForce(pull.normalized * (Power / pull.sqrMagnitude));
        }
    }
}
