// Stand-in for NGUI's input controls (UIToggle, UIInput, UIPopupList): they hold their values. Nothing is
// drawn and nothing is typed; the code sets the values.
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

    /// <summary>The typed text; null is kept as an empty string.</summary>
    public string value
    {
        get { return m_Value; }
        set { m_Value = value ?? ""; }
    }
}

/// <summary>A drop-down list: its items and the selected one.</summary>
public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();

    /// <summary>Font of the list's labels.</summary>
    public UIFont bitmapFont { get; set; }

    /// <summary>The selected item.</summary>
    public string value { get; set; }
}
