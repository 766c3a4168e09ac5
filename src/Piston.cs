/*
 * Moves the object up and down between From and To at Speed units per second. Any overshoot is
 * clamped back to the bound, and the direction reverses there.
 */
using Assets.Scripts.Helpers;
using UnityEngine;


public class Piston : MonoBehaviour
{
    public float Speed;
    public float To;
    public float From;
    int _direction = 1;

    public void FixedUpdate()
    {
        var y = transform.localPosition.y;

        if (y > To) { _direction = -1; transform.localPosition = new Vector3(transform.localPosition.x, To); }
        if (y < From) { _direction = 1; transform.localPosition = new Vector3(transform.localPosition.x, From); }

        transform.localPosition += new Vector3(0, _direction * Time.deltaTime * Speed);
    }
}
