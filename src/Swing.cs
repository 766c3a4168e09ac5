/*
 * Rocks the object about z at Speed, flipping direction once the angle passes Angle on either side
 * of zero, where −Angle reads as 360 − Angle.
 */
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public class Swing : MonoBehaviour
{
    public float Speed;
    public float Angle;

    int _direction = 1;

    public void FixedUpdate()
    {
        var z = transform.localRotation.eulerAngles.z;

        if (z > Angle && z < 180) _direction *= -1;
        if (z < 360 - Angle && z >= 180) _direction *= -1;
            
        transform.Rotate(new Vector3(0, 0, _direction * Time.deltaTime * Speed));
    }
}
