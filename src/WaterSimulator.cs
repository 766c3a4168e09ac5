/*
 * Floats bubbles. Each bubble below the water surface gets an upward buoyant force from its
 * submerged spherical cap, and the total displaced volume raises the water cube's level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using UnityEngine;

public class WaterSimulator : MonoBehaviour
{
    public float WaterDepth;
    public float WaterDensity;
    public Transform WaterCube;

    float _waterDepth;

    public void Start()
    {
        SetWaterLevel();
    }

    public void SimulateWater(List<Bubble> bubbles, Frame frame)
    {
        float addedWater = 0;

        foreach (var bubble in bubbles)
        {
            var bubbleRadius = bubble.transform.localScale.x / 2;
            // This is the surface height minus the bubble's lowest point. With the floor at 0, a
            // depth of 3 and a radius-1 bubble centred at 2.5, 1.5 units are under water.
            var submerged = frame.Min.y + _waterDepth + bubbleRadius - bubble.transform.position.y;
            if (submerged <= 0) continue;

            submerged = Math.Min(submerged, 2 * bubbleRadius);
            const float gravitation = 9.8f;
            var volume = CalcSphereSegmentVolume(bubbleRadius, submerged);
            var archimedForce = WaterDensity * gravitation * volume;

            bubble.gameObject.rigidbody.AddForce(new Vector3(0, archimedForce, 0));
            addedWater += volume;
        }

        SetWaterLevel(addedWater / 8);
    }

    static float CalcSphereSegmentVolume(float r, float h)
    {
        // The cap volume is πh²(3r − h)/3, and h = 2r gives the whole sphere, 4πr³/3.
        return (float)(Math.PI / 3 * Math.Pow(h, 2) * (3 * r - h));
    }


    void SetWaterLevel(float add = 0)
    {
        var scale = WaterCube.localScale;
        scale.y = 2 * WaterDepth + add;
        // The level is rebuilt from WaterDepth on each call, so displacement does not build up
        // from one frame to the next.
        _waterDepth = scale.y / 2;
        TweenScale.Begin(WaterCube.gameObject, 0.4f, scale);
    }
}
