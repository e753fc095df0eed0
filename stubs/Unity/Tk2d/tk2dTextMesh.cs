// Stand-in for 2D Toolkit's tk2dTextMesh: holds its text, colours and scale. No mesh is built or drawn.
using UnityEngine;

/// <summary>A text drawn with a 2D Toolkit font.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    string m_Text = "";
    Color m_Color = Color.white;
    Color m_Color2 = Color.white;
    Vector3 m_Scale = new Vector3(1f, 1f, 1f);

    public string text
    {
        get { return m_Text; }
        set { m_Text = value; }
    }

    /// <summary>Top colour of the text.</summary>
    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    /// <summary>Bottom colour of the text (used when the gradient is on).</summary>
    public Color color2
    {
        get { return m_Color2; }
        set { m_Color2 = value; }
    }

    /// <summary>Scale of the text mesh.</summary>
    public Vector3 scale
    {
        get { return m_Scale; }
        set { m_Scale = value; }
    }
}
