// Stand-in for UnityEngine.Transform: parent/children hierarchy and local/world position, rotation and scale.
// Find creates a blank child when the named child is missing (there is no scene file).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        #region Local and world values

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>Local point to world space.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        /// <summary>World point to local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(SafeDiv(p.x, m_LocalScale.x), SafeDiv(p.y, m_LocalScale.y), SafeDiv(p.z, m_LocalScale.z));
        }

        private static float SafeDiv(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        #endregion

        #region Hierarchy

        /// <summary>The parent; setting it keeps the world position (as Unity does).</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        /// <summary>Moves this object under parent (null: a root); OnEnable/OnDisable run when that changes its active state.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this)) return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (wasActive && parent != null && !parent.m_GameObject.activeInHierarchy)
            {
                Engine.OnHierarchyDeactivating(m_GameObject);
            }
            if (m_Parent != null) Engine.RemoveRef(m_Parent.m_Children, this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(SafeDiv(worldScale.x, ps.x), SafeDiv(worldScale.y, ps.y), SafeDiv(worldScale.z, ps.z));
            }
            if (!wasActive && m_GameObject.activeInHierarchy)
            {
                Engine.OnHierarchyActivated(m_GameObject);
            }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>
        /// The descendant at that path ("A" or "A/B"), active or not. There is no scene file, so a missing
        /// child is created blank, with any missing parents on the path.
        /// </summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            if (n.Length == 0) return this;
            string[] parts = n.Split('/');
            Transform t = this;
            foreach (string part in parts)
            {
                if (part.Length == 0) continue;
                Transform next = t.FindChildDirect(part);
                if (next == null)
                {
                    GameObject created = new GameObject(part);
                    created.transform.SetParent(t, false);
                    next = created.transform;
                }
                t = next;
            }
            return t;
        }

        internal Transform FindChildDirect(string childName)
        {
            foreach (Transform child in m_Children)
            {
                if (!child.m_GameObject.m_Destroyed && child.name == childName) return child;
            }
            return null;
        }

        /// <summary>
        /// Matches parts[index..] below from (which matched parts[index - 1]); returns the full match or null, and
        /// the deepest transform reached with its depth in parts.
        /// </summary>
        internal static Transform FindPath(Transform from, string[] parts, int index, out Transform deepest, out int depth)
        {
            deepest = from;
            depth = index;
            if (index >= parts.Length) return from;
            foreach (Transform child in from.m_Children.ToArray())
            {
                if (child.m_GameObject.m_Destroyed || child.name != parts[index]) continue;
                Transform d;
                int dd;
                Transform hit = FindPath(child, parts, index + 1, out d, out dd);
                if (hit != null)
                {
                    deepest = hit;
                    depth = parts.Length;
                    return hit;
                }
                if (dd > depth)
                {
                    depth = dd;
                    deepest = d;
                }
            }
            return null;
        }

        /// <summary>Enumerates the direct children (a copy, so the loop may change the hierarchy).</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        #endregion
    }
}
