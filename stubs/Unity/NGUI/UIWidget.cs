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

    public Color color { get; set; } = Color.white;

    public Pivot pivot { get; set; } = Pivot.Center;

    // NGUI's default size for a new widget.
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    /// <summary>Width and height as a vector.</summary>
    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }

    protected override float leftExtent
    {
        get
        {
            switch (pivot)
            {
                case Pivot.Top:
                case Pivot.Center:
                case Pivot.Bottom:
                    return width * 0.5f;
                case Pivot.TopRight:
                case Pivot.Right:
                case Pivot.BottomRight:
                    return width;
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
