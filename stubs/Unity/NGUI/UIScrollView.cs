// Stand-in for NGUI's UIScrollView and UIDragScrollView: nothing scrolls here (no drag reaches it);
// the drag component only keeps which view it belongs to.
using UnityEngine;

/// <summary>A scrollable area.</summary>
public class UIScrollView : MonoBehaviour
{
}

/// <summary>Forwards drags on its object to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    /// <summary>The view that dragging this object scrolls.</summary>
    public UIScrollView scrollView { get; set; }
}
