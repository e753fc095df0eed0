// Stand-in for NGUI's UIWidget: a rectangle that holds its colour, size and pivot. Nothing is drawn.
using UnityEngine;

/// <summary>Base of every NGUI element that would be drawn (labels, sprites, textures).</summary>
public class UIWidget : UIRect
{
    public enum Pivot
    {
        Top,
        TopRight,
        Left,
        Center,
        Right,
        Bottom,
        BottomRight,
    }

    Color m_Color = Color.white;
    Pivot m_Pivot = Pivot.Center;
    // NGUI's default size for a new widget.
    int m_Width = 100;
    int m_Height = 100;

    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    public Pivot pivot
    {
        get { return m_Pivot; }
        set { m_Pivot = value; }
    }

    public int width
    {
        get { return m_Width; }
        set { m_Width = value; }
    }

    public int height
    {
        get { return m_Height; }
        set { m_Height = value; }
    }

    /// <summary>Width and height as a vector.</summary>
    public Vector2 localSize
    {
        get { return new Vector2(m_Width, m_Height); }
    }

    protected override float leftExtent
    {
        get
        {
            switch (m_Pivot)
            {
                case Pivot.Top:
                case Pivot.Center:
                case Pivot.Bottom:
                    return m_Width * 0.5f;
                case Pivot.TopRight:
                case Pivot.Right:
                case Pivot.BottomRight:
                    return m_Width;
                default:
                    return 0f;
            }
        }
    }

    /// <summary>Rounds the position to whole pixels and the scale to whole units, as NGUI's widget does.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.RoundToInt(scale.x), Mathf.RoundToInt(scale.y), 1f);
    }
}
