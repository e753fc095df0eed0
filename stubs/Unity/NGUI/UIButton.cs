// Stand-in for NGUI's buttons (UIWidgetContainer, UIButtonColor, UIButton): they hold their colours,
// sprite and enabled state. Clicks come from the code calling the handlers; nothing is drawn.
using UnityEngine;

/// <summary>Base of NGUI's non-drawn containers and controls.</summary>
public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>A control with a colour for its normal state.</summary>
public class UIButtonColor : UIWidgetContainer
{
    public Color defaultColor { get; set; } = Color.white;

    /// <summary>Whether the control reacts; it is the component's enabled state.</summary>
    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}

/// <summary>A button; isEnabled switches the component on and off, as NGUI does for a button without collider.</summary>
public class UIButton : UIButtonColor
{
    /// <summary>Sprite shown in the normal state.</summary>
    public string normalSprite { get; set; }
}
