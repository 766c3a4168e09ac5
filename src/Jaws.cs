/*
 * Two jaw parts close in as the round runs out. Once activated, every 4 seconds each part is
 * tweened from its start position toward its end position, in proportion to how much of the
 * timeout has passed.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public class Jaws : Default
{
    public GameObject LeftPart;
    public GameObject RightPart;
    public Vector3 LeftPartStartPosition;
    public Vector3 LeftEndStartPosition;
    public Vector3 RightPartStartPosition;
    public Vector3 RightPartEndPosition;

    public override void ActivateExtension(bool activate)
    {
        base.ActivateExtension(activate);

        if (activate)
            Engine.TaskScheduler.CreateTask(() =>
            {
                Enabled = true;
                DoAction();
            }, DefaultDelay);
        else
            Enabled = false;
    }

    public void MoveTeeth()
    {
        // With 15 s of a 60 s timeout left, rate is 0.75 and each part moves three quarters of the
        // way. Once time left falls below −20% of the timeout, rate exceeds 1.2 and the parts are
        // hidden.
        var rate = 1 - TimeLeftFraction;

        if (rate > 1.2f)
        {
            Enabled = false;
        }

        if (Game.Pool.Count > 0)
        {
            Game.Pool[0].rigidbody.AddForce(Vector3.zero);
        }

        TweenPosition.Begin(LeftPart, 1, LeftPartStartPosition + (LeftEndStartPosition - LeftPartStartPosition) * rate);
        TweenPosition.Begin(RightPart, 1, RightPartStartPosition + (RightPartEndPosition - RightPartStartPosition) * rate);
    }

    void DoAction()
    {
        // Enabled reads LeftPart.activeSelf, so hiding the parts ends this 4-second loop at its
        // next run.
        if (!Enabled) return;
        MoveTeeth();
        Engine.TaskScheduler.CreateTask(DoAction, 4);
    }

    bool Enabled
    {
        get { return LeftPart.activeSelf; }
        set { LeftPart.SetActive(value); RightPart.SetActive(value); }
    }

    static float TimeLeftFraction { get { return Engine.Timer.TimeLeft / Engine.Game.Timeout; } }
}
