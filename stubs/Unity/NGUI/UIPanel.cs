// Stand-in for NGUI's UIPanel: holds its depth and clipping rectangle. Nothing is drawn.
using UnityEngine;

/// <summary>Groups widgets under one depth and clipping region.</summary>
public class UIPanel : UIRect
{
    public int depth { get; set; }

    /// <summary>Offset of the clipping region.</summary>
    public Vector2 clipOffset { get; set; }

    /// <summary>Clipping region: centre x, centre y, width, height.</summary>
    public Vector4 baseClipRegion { get; set; }

    /// <summary>Rebuilds what the panel draws; there is no drawing here, so nothing needs rebuilding.</summary>
    public void Refresh()
    {
    }
}
