// Stand-in for NGUI's input controls (UIToggle, UIInput, UIPopupList): they hold their values, and the text
// field and the list show theirs on the label linked to them. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A check box.</summary>
public class UIToggle : UIWidgetContainer
{
    public bool value { get; set; }
}

/// <summary>A text field.</summary>
public class UIInput : MonoBehaviour
{
    string m_Value = "";

    /// <summary>The label that shows the text.</summary>
    public UILabel label;

    /// <summary>The typed text; null is kept as an empty string.</summary>
    public string value
    {
        get { return m_Value; }
        set
        {
            m_Value = value ?? "";
            if (label != null) label.text = m_Value;
        }
    }
}

/// <summary>A drop-down list: its items and the selected one.</summary>
public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();

    /// <summary>Font of the list's labels.</summary>
    public UIFont bitmapFont { get; set; }

    /// <summary>The label that shows the selected item.</summary>
    public UILabel textLabel;

    string m_Value;

    /// <summary>The selected item.</summary>
    public string value
    {
        get { return m_Value; }
        set
        {
            m_Value = value;
            if (textLabel != null) textLabel.text = value;
        }
    }
}
