// Stand-in for NGUI's UIProgressBar and UIScrollBar: they hold their value. Nothing is drawn.
using UnityEngine;

/// <summary>A bar filled to value (0..1).</summary>
public class UIProgressBar : UIWidgetContainer
{
    float m_Value = 1f;

    /// <summary>Filled part, clamped to 0..1.</summary>
    public float value
    {
        get { return m_Value; }
        set { m_Value = Mathf.Clamp(value, 0f, 1f); }
    }
}

/// <summary>A scroll bar; its value is the scroll position.</summary>
public class UIScrollBar : UIProgressBar
{
}
