// Stand-in for NGUI's UIGrid: lays its children out in cells. Positions are set at once (no smooth
// animation); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Places its children in a row or a column of cellWidth by cellHeight cells.</summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    // NGUI's default cell size.
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Kept for callers; positions are always set at once.</summary>
    public bool animateSmoothly = false;
    /// <summary>Leaves inactive children out of the layout.</summary>
    public bool hideInactive = false;

    void Start()
    {
        Reposition();
    }

    /// <summary>
    /// Puts the children (in child order, or by name when sorting is Alphabetic) in cells: Horizontal
    /// in one row along x, Vertical in one column downwards (y grows downwards as negative values).
    /// </summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }

        if (sorting == Sorting.Alphabetic)
        {
            // OrderBy is stable: equal names keep their child order.
            list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        }

        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * i, 0f, depth)
                : new Vector3(0f, -cellHeight * i, depth);
        }
    }
}
