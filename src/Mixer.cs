/*
 * Spins the object about z at Speed degrees per second of game time.
 */
using UnityEngine;

public class Mixer : MonoBehaviour
{
    public float Speed;

    public void FixedUpdate()
    {
        transform.Rotate(new Vector3(0, 0, Time.deltaTime * Speed));
    }
}
