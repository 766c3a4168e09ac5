// Stand-in for the NGUI toolkit: widgets (labels and sprites) and buttons. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

/// <summary>
/// A disabled button takes no presses.
/// </summary>
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
