// Stand-in for NGUI's UILabel and UIFont: the label holds its text and font settings. Nothing is drawn
// and no text is measured, so the label keeps the size it is given.
using UnityEngine;

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
    }

    string m_Text = "";

    /// <summary>The text; null is kept as an empty string, as NGUI does.</summary>
    public string text
    {
        get { return m_Text; }
        set { m_Text = value ?? ""; }
    }

    public UIFont bitmapFont { get; set; }

    // NGUI's default font size and overflow for a new label.
    public int fontSize { get; set; } = 16;
    public Overflow overflowMethod { get; set; } = Overflow.ShrinkContent;

    public int spacingY { get; set; }
}

/// <summary>A bitmap font; here only a name to assign to labels.</summary>
public class UIFont : MonoBehaviour
{
}
