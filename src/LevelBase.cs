/*
 * Holds one level's configuration and moves the level in and out of view. Setting Active tweens
 * the level to the origin or off screen, toggles the darkness after DefaultDelay, and passes the
 * change to the subclass's ActivateExtension. QuickHide hides the level at once, with no tween and
 * no darkness change.
 */
using System;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public abstract class LevelBase : Engine
{
    protected const float DefaultDelay = 0.2f;

    public LevelId Id;
    public int Progress;
    public int TargetScore1;
    public int TargetScore2;
    public int TargetScore3;
    public int BubblesInGame;
    public int BubblesPerformanceLimit = 128;
    public float Timeout = -1f;
    public BubbleType[] Bubbles = { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon };
    public BubbleAbility[] Abilities = new BubbleAbility[4];
    public int[] BubbleDistribution = { 25, 25, 25, 25 };

    protected LevelBase()
    {
        BubblesInGame = 256;
    }

    public void Start()
    {
        var tip = string.Format("Incorret level params: {0}", Id);

        // Bubbles, Abilities and BubbleDistribution are parallel per-type arrays, so their lengths
        // must match and the distribution must total 100.
        Contract.Assert(Bubbles.Length > 0, tip);
        Contract.Assert(Bubbles.Length == Abilities.Length, tip);
        Contract.Assert(Bubbles.Length == BubbleDistribution.Length && BubbleDistribution.Sum() == 100, tip);
    }

    public bool Active
    {
        // Any position other than the hidden one counts as active, including positions partway
        // through a hide tween.
        get { return transform.position != HiddenLevelPosition; }
        set
        {
            TweenPosition.Begin(gameObject, DefaultDelay, value ? Vector3.zero : HiddenLevelPosition);
            Engine.TaskScheduler.CreateTask(() => Engine.PanelManager.SwitchDarkness(!value, 0.9f), DefaultDelay);
            ActivateExtension(value);
        }
    }

    public void QuickHide()
    {
        transform.position = HiddenLevelPosition;
        ActivateExtension(false);
    }

    protected static Vector3 HiddenLevelPosition
    {
        // This mirrors the world x of the viewport's right edge, so a right edge at x = 10 puts
        // the level at x = −10.
        get { return new Vector3(-CameraHelper.Current.ViewportToWorldPoint(new Vector3(1, 0)).x, 0); }
    }

    public abstract void ActivateExtension(bool activate);
}
