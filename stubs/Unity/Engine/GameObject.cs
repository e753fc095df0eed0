// Stand-in for UnityEngine.GameObject: a named node holding components. There is no scene file here, so
// Find creates a blank object at a missing path and GetComponent<T> adds a blank T when the object has none.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A node of the scene: a Transform, other components, an active flag, a layer and a tag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;
        private readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
        }

        /// <summary>A prefab stand-in: an object outside the scene (not found, not updated) that Instantiate copies.</summary>
        internal static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            Engine.RemoveRef(Engine.s_Objects, go);
            go.m_IsAsset = true;
            return go;
        }

        /// <summary>False for prefab stand-ins and their children.</summary>
        internal bool IsInScene
        {
            get { return !m_Transform.root.m_GameObject.m_IsAsset; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>Active itself and every parent active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_IsAsset) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        /// <summary>Activates or deactivates the object: OnEnable/OnDisable run for the behaviours whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool parentActive = m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            if (!parentActive)
            {
                m_ActiveSelf = value;
                return;
            }
            if (value)
            {
                m_ActiveSelf = true;
                Engine.OnHierarchyActivated(this);
            }
            else
            {
                Engine.OnHierarchyDeactivating(this);
                m_ActiveSelf = false;
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a new component: blank children for its null engine-type fields, then Awake and OnEnable.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (IsInScene) Engine.s_Behaviours.Add(mb);
                Engine.FillBlankFields(mb);
                if (activeInHierarchy) Engine.AwakeAndEnable(mb);
            }
            return c;
        }

        /// <summary>The object's first T; a blank T is added when there is none (T a concrete component type), else null.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The object's first component of that type; a blank one is added when there is none.</summary>
        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found != null || !CanCreateBlank(type) || m_Destroyed) return found;
            return AddComponent(type);
        }

        internal static bool CanCreateBlank(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>The first T on this object or a descendant; a blank T is added here when none exists.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0) return all[0];
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T t) list.Add(t);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectInChildren(child.m_GameObject, includeInactive, list);
            }
        }

        #endregion

        #region Find

        /// <summary>
        /// The object at that path ("/A/B" from a root, "A/B" or "B" anywhere); active objects are preferred.
        /// There is no scene file, so a missing object is created blank, with any missing parents.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool absolute = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            GameObject inactiveMatch = null;
            Transform bestPartial = null;
            int bestDepth = 0;
            foreach (GameObject go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || go.name != parts[0] || !go.IsInScene) continue;
                if (absolute && go.m_Transform.m_Parent != null) continue;
                int depth;
                Transform deepest;
                Transform hit = Transform.FindPath(go.m_Transform, parts, 1, out deepest, out depth);
                if (hit != null)
                {
                    if (hit.m_GameObject.activeInHierarchy) return hit.m_GameObject;
                    if (inactiveMatch == null) inactiveMatch = hit.m_GameObject;
                }
                else if (depth > bestDepth)
                {
                    bestDepth = depth;
                    bestPartial = deepest;
                }
            }
            if (inactiveMatch != null) return inactiveMatch;

            // Missing: create the rest of the path below the deepest part that exists.
            Transform parent = bestPartial;
            int start = bestDepth;
            for (int i = start; i < parts.Length; i++)
            {
                GameObject created = new GameObject(parts[i]);
                if (parent != null) created.m_Transform.SetParent(parent, false);
                parent = created.m_Transform;
            }
            return parent.m_GameObject;
        }

        #endregion
    }
}
