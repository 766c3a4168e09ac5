/*
 * Counts the round down on a sprite bar. TimeLeft is the timeout minus the time since the game's
 * start time, plus any bonus. Start caches the sprite's original scale and color before Reset
 * restores them.
 */
using System;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Timer : Engine
{
	public UISprite TimerSprite;
    public TweenRepeat TweenRepeat;
    Vector3 _scale;
    Color _color;
    float _timeBonus;
    public event Action TimeLeftEvent = () => { };

	public void Start()
	{
		_scale = TimerSprite.transform.localScale;
	    _color = TimerSprite.color;
        Reset();
	}

    public void Reset()
    {
        TimerSprite.transform.localScale = _scale;
        TweenRepeat.StopTweenRepeat();
        TweenColor.Begin(TimerSprite.gameObject, 2 * TweenRepeat.Delay, _color);
        _timeBonus = 0;
    }

	public void Update ()
	{
        // A negative Timeout (LevelBase's default is −1) switches the timer off, and so does any
        // state other than Running.
        if (Game.State != GameState.Running || Game.Timeout < 0)
            return;

        var timeLeft = TimeLeft;
        var scale = TimerSprite.transform.localScale;
        // The bar is green above half the timeout and yellow above a quarter. Below a quarter,
        // TweenRepeat flashes it white and red instead.
        var color = timeLeft > Game.Timeout/2 ? Color.green : timeLeft > Game.Timeout/4 ? Color.yellow : Color.red;

        if (timeLeft < 0)
        {
            scale.x = 0;
            // This fires on every frame for as long as the state stays Running with time below
            // zero.
            TimeLeftEvent();
        }
        else
        {
            scale.x = (_scale.x * timeLeft / Game.Timeout);
        }

        TimerSprite.transform.localScale = scale;

        if (!TweenRepeat.Enabled && timeLeft < Game.Timeout/4)
        {
            TweenRepeat.A = () => TweenColor.Begin(TimerSprite.gameObject, TweenRepeat.Delay, Color.white);
            TweenRepeat.B = () => TweenColor.Begin(TimerSprite.gameObject, TweenRepeat.Delay, Color.red);
            TweenRepeat.StartTweenRepeat();
        }
	    else if (timeLeft >= Game.Timeout/4)
	    {
		    TimerSprite.color = color;
		}
	}

    public void AddTimeBonus(float bonus)
    {
        _timeBonus += bonus;

        // Caps the bonus so TimeLeft never exceeds Timeout. With Timeout 60 and 55 s left, a 10 s
        // bonus gives 65, and the extra 5 s is taken back.
        if (TimeLeft > Game.Timeout)
            _timeBonus -= (TimeLeft - Game.Timeout);
    }

    public float TimeLeft { get { return Game.Timeout - (Time.time - Game.GameData.StartTime) + _timeBonus; } }

    public void ForceTimeLeftEvent()
    {
        TimeLeftEvent();
    }
}
