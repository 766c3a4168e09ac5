/*
 * Recolors a shell and a halo to one of four game colors, chosen at random and at random
 * intervals, and reports the bubble type that matches the current color.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;


public class LightSwitch : Engine
{
    public GameObject Shell;
    public GameObject Halo;

    int _index;
    float _timer;
    float _randomDelay = 1;
    readonly Color[] _colors = { GameColor.Red, GameColor.Green, GameColor.Blue, GameColor.Yellow };

    public void FixedUpdate()
    {
        // _timer starts at zero, so the first fixed step switches at once. After that, a switch
        // happens once _randomDelay seconds have passed; for example, Next returning 15 gives 1.5
        // s.
        if (Time.time - _timer > _randomDelay || Math.Abs(_timer) < Settings.Epsilon)
        {
            Switch();
            _timer = Time.time; 
            _randomDelay = new CryptoRandom().Next(10, 25) / 10f;
        }
    }

    public BubbleType BubbleType
    {
        get
        {
            // Indices follow the order of _colors: red, green, blue and yellow map to strawberry,
            // apple, blueberry and lemon. Any other index throws.
            switch (_index)
            {
                case 0:
                    return BubbleType.Strawberry;
                case 1:
                    return BubbleType.Apple;
                case 2:
                    return BubbleType.Blueberry;
                case 3:
                    return BubbleType.Lemon;
            }
            throw new Exception();
        }
    }

    void Switch()
    {
        _index = new CryptoRandom().Next(0, _colors.Length);
        var color = _colors[_index];
        TweenColor.Begin(Shell, 0.2f, color);
        TweenColor.Begin(Halo, 0.2f, color);
    }
}
