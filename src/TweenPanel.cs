/*
 * Keeps the panel's scene position from Awake and hands TweenPosition.Begin either that position
 * or that position plus an offset picked by PanelTweenPosition. Displayed changes when a move
 * starts, not when it ends, and a Show or Hide before Awake aims at the zero vector.
 */
using Assets.Scripts;
using Assets.Scripts.Enums;
using UnityEngine;

/// <summary>
/// A screen that slides out toward its side by the UI's height and back to where the scene put
/// it. It starts displayed there.
/// </summary>
public class TweenPanel : MonoBehaviour
{
    public PanelTweenPosition PanelTweenPosition;
    public float DefaultTimeout = 0.4f;
    Vector3 _shownPosition;
    bool _displayed = true;

    public void Awake()
    {
        _shownPosition = transform.localPosition;
    }

    public bool Displayed { get { return _displayed; } }

    public void Show()
    {
        Show(DefaultTimeout);
    }

    public void Show(float timeout)
    {
        _displayed = true;
        TweenPosition.Begin(gameObject, timeout, _shownPosition);
    }

    public void Hide()
    {
        Hide(DefaultTimeout);
    }

    public void Hide(float timeout)
    {
        _displayed = false;
        TweenPosition.Begin(gameObject, timeout, _shownPosition + HiddenOffset);
    }

    Vector3 HiddenOffset
    {
        get
        {
            var distance = Settings.ManualNguiHeight;
            // Left and Right move along x, Top moves up along y, and any other value moves down;
            // with a height of 800, Left sends a panel at x = 0 to x = -800.
            switch (PanelTweenPosition)
            {
                case PanelTweenPosition.Left:
                    return new Vector3(-distance, 0);
                case PanelTweenPosition.Right:
                    return new Vector3(distance, 0);
                case PanelTweenPosition.Top:
                    return new Vector3(0, distance);
                default:
                    return new Vector3(0, -distance);
            }
        }
    }
}
