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
    // NGUI's default font size and overflow for a new label.
    int m_FontSize = 16;
    Overflow m_Overflow = Overflow.ShrinkContent;
    UIFont m_Font;

    /// <summary>The text; null is kept as an empty string, as NGUI does.</summary>
    public string text
    {
        get { return m_Text; }
        set { m_Text = value ?? ""; }
    }

    public UIFont bitmapFont
    {
        get { return m_Font; }
        set { m_Font = value; }
    }

    public int fontSize
    {
        get { return m_FontSize; }
        set { m_FontSize = value; }
    }

    public Overflow overflowMethod
    {
        get { return m_Overflow; }
        set { m_Overflow = value; }
    }

    public int spacingY { get; set; }
}

/// <summary>A bitmap font; here only a name to assign to labels.</summary>
public class UIFont : MonoBehaviour
{
}
