// Stand-in for NGUI's UIRect (the base of widgets and panels): holds its anchor and moves the object
// with it each frame. Nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of UIWidget and UIPanel. Only the left anchor is kept: when it has a target, the rectangle's
/// left edge follows the target's position plus the anchor's absolute offset.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the transform it follows and the offset from it in pixels.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;

        /// <summary>Sets the offset so that the anchored side lies at localPos in parent's space.</summary>
        public void SetHorizontal(Transform parent, float localPos)
        {
            absolute = Mathf.FloorToInt(localPos - TargetX(parent) + 0.5f);
        }

        /// <summary>The target's x in parent's space.</summary>
        internal float TargetX(Transform parent)
        {
            Vector3 targetPos = target.position;
            if (parent != null) targetPos = parent.InverseTransformPoint(targetPos);
            return targetPos.x;
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();

    /// <summary>Part of the width that lies left of the position (0 for a rectangle without width).</summary>
    protected virtual float leftExtent
    {
        get { return 0f; }
    }

    /// <summary>Anchors the rectangle to t, keeping its current place.</summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = t;
        if (t == null) return;
        leftAnchor.SetHorizontal(transform.parent, transform.localPosition.x - leftExtent);
    }

    /// <summary>Moves the rectangle after its anchor target, as NGUI does every frame.</summary>
    protected void Update()
    {
        if (leftAnchor.target == null) return;
        Vector3 pos = transform.localPosition;
        float x = leftAnchor.TargetX(transform.parent) + leftAnchor.absolute + leftExtent;
        if (pos.x != x) transform.localPosition = new Vector3(x, pos.y, pos.z);
    }
}
