// Stand-in for the NGUI toolkit: tweens. Each moves a value from where it is to its target over
// the duration, on unscaled frame time (so menus move while the game is paused), and ends exactly
// on the target; a duration of 0 sets it at once.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    float _duration;
    float _elapsed;

    protected static T Get<T>(GameObject go) where T : UITweener
    {
        var tween = go.GetComponent<T>();
        return tween != null ? tween : go.AddComponent<T>();
    }

    protected void Play(float duration)
    {
        _duration = duration;
        _elapsed = 0;
        enabled = duration > 0;
        Sample(duration > 0 ? 0 : 1);
    }

    /// <summary>
    /// Plays once and stops, unlike NGUI's tweens, which can also loop, ping-pong, wait out a delay
    /// or follow an easing curve.
    /// </summary>
    public void Update()
    {
        _elapsed += Time.unscaledDeltaTime;
        enabled = _elapsed < _duration;
        Sample(enabled ? _elapsed / _duration : 1);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    Vector3 _from;
    Vector3 _to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = Get<TweenPosition>(go);
        tween._from = go.transform.localPosition;
        tween._to = pos;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(_from, _to, factor);
    }
}

public class TweenScale : UITweener
{
    Vector3 _from;
    Vector3 _to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = Get<TweenScale>(go);
        tween._from = go.transform.localScale;
        tween._to = scale;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(_from, _to, factor);
    }
}

public class TweenRotation : UITweener
{
    Vector3 _from;
    Vector3 _to;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        var tween = Get<TweenRotation>(go);
        tween._from = go.transform.localRotation.eulerAngles;
        tween._to = rot.eulerAngles;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        var angles = Vector3.Lerp(_from, _to, factor);
        transform.localRotation = Quaternion.Euler(angles.x, angles.y, angles.z);
    }
}

public class TweenColor : UITweener
{
    Color _from;
    Color _to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tween = Get<TweenColor>(go);
        // Only a UIWidget's colour is tweened here; NGUI's TweenColor can also drive a Light or a
        // renderer's material.
        tween._from = go.GetComponent<UIWidget>().color;
        tween._to = color;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        GetComponent<UIWidget>().color = Color.Lerp(_from, _to, factor);
    }
}

public class TweenAlpha : UITweener
{
    float _from;
    float _to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tween = Get<TweenAlpha>(go);
        tween._from = go.GetComponent<UIWidget>().color.a;
        tween._to = alpha;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        var widget = GetComponent<UIWidget>();
        var color = widget.color;
        color.a = _from + (_to - _from) * factor;
        widget.color = color;
    }
}
