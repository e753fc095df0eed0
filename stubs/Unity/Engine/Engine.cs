// Stand-in for the Unity player loop: UnityEngine.Engine runs frames (Start, Update, LateUpdate, coroutines,
// Invoke timers, level loads, destruction) on simulated time. It is not part of Unity's API; the console player
// (stubs/Player) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The player loop: one call of Step() is one frame of 1/30 game seconds (times Time.timeScale).</summary>
    public static class Engine
    {
        /// <summary>Length of one frame in unscaled seconds (30 frames per second, chosen).</summary>
        public const float FrameSeconds = 1f / 30f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly List<AsyncOperation> s_AsyncOperations = new List<AsyncOperation>();
        internal static readonly List<WWW> s_PendingRequests = new List<WWW>();
        private static readonly Dictionary<int, Action> s_Loaders = new Dictionary<int, Action>();
        private static int s_PendingLevel = -1;
        private static bool s_InStep;

        /// <summary>Set by Application.Quit; the player stops its loop.</summary>
        public static bool quitRequested;

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        #region Frames

        /// <summary>Runs one frame: Start, Update, LateUpdate, coroutines, Invoke timers, async loads, destruction.</summary>
        public static void Step()
        {
            WaitForRequests();
            Time.Advance();
            s_InStep = true;
            try
            {
                // Each frame sends only Start, Update and LateUpdate. FixedUpdate, which Unity
                // calls on its own fixed timestep, is never called in this stub.
                MonoBehaviour[] behaviours = s_Behaviours.ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        object result = CallMethod(mb, "Start");
                        if (result is IEnumerator routine && mb.isActiveAndEnabled) StartCoroutine(mb, routine);
                    }
                }
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.m_Started && mb.isActiveAndEnabled) CallMethod(mb, "Update");
                }
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.m_Started && mb.isActiveAndEnabled) CallMethod(mb, "LateUpdate");
                }
                // Coroutines resume here, after every LateUpdate. Unity resumes coroutines waiting
                // on null or WaitForSeconds after Update and before LateUpdate, so in Unity a
                // LateUpdate already sees what they did.
                RunCoroutines();
                RunInvokes();
                RunAsyncOperations();
                RunPendingDestroy();
                if (s_PendingLevel >= 0)
                {
                    int level = s_PendingLevel;
                    s_PendingLevel = -1;
                    LoadLevelNow(level);
                }
            }
            finally
            {
                s_InStep = false;
            }
        }

        /// <summary>Runs frames for that many game seconds (or until Application.Quit).</summary>
        public static void RunFor(float gameSeconds)
        {
            double target = Time.s_Time + gameSeconds;
            double unscaledTarget = Time.s_UnscaledTime + gameSeconds;
            while (!quitRequested && Time.s_Time < target - 1e-6)
            {
                if (Time.timeScale <= 0f && Time.s_UnscaledTime >= unscaledTarget) break;
                Step();
            }
        }

        /// <summary>Runs frames until cond is true, Application.Quit, or maxGameSeconds have passed; returns cond.</summary>
        public static bool RunUntil(Func<bool> cond, float maxGameSeconds)
        {
            double target = Time.s_Time + maxGameSeconds;
            double unscaledTarget = Time.s_UnscaledTime + maxGameSeconds;
            while (!cond())
            {
                if (quitRequested || Time.s_Time >= target - 1e-6) return cond();
                if (Time.timeScale <= 0f && Time.s_UnscaledTime >= unscaledTarget) return cond();
                Step();
            }
            return true;
        }

        /// <summary>While an HTTP request is in flight, waits up to one frame of real time so game time doesn't race ahead.</summary>
        private static void WaitForRequests()
        {
            List<Task> tasks = new List<Task>();
            lock (s_PendingRequests)
            {
                s_PendingRequests.RemoveAll(w => w.isDone);
                foreach (WWW w in s_PendingRequests) tasks.Add(w.m_Task);
            }
            if (tasks.Count > 0) Task.WaitAny(tasks.ToArray(), TimeSpan.FromSeconds(FrameSeconds));
        }

        #endregion

        #region Scenes

        /// <summary>Registers the code that builds level index (Application.LoadLevel hands over to it).</summary>
        public static void RegisterSceneLoader(int index, Action loader)
        {
            s_Loaders[index] = loader;
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too), resets Time and forgets the scene loaders.</summary>
        public static void Reset()
        {
            DestroyRoots(false);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_AsyncOperations.Clear();
            s_Loaders.Clear();
            s_PendingLevel = -1;
            quitRequested = false;
            Application.s_LoadedLevel = 0;
            Time.ResetTime();
        }

        /// <summary>Loads a level at the end of the current frame (now when called outside a frame).</summary>
        internal static void RequestLevel(int index)
        {
            if (s_InStep) s_PendingLevel = index;
            else LoadLevelNow(index);
        }

        /// <summary>Destroys the root objects not marked DontDestroyOnLoad, then runs the level's loader.</summary>
        internal static void LoadLevelNow(int index)
        {
            Debug.Log("Application: loading scene " + index);
            DestroyRoots(true);
            Application.s_LoadedLevel = index;
            Action loader;
            if (s_Loaders.TryGetValue(index, out loader))
            {
                try
                {
                    loader();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            else
            {
                Debug.LogError("Level " + index + " has no scene loader registered.");
            }
        }

        /// <summary>Destroys every root object (but those marked DontDestroyOnLoad when keepDontDestroyOnLoad is set).</summary>
        private static void DestroyRoots(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !(keepDontDestroyOnLoad && go.m_DontDestroyOnLoad)) DestroyNow(go);
            }
        }

        private static void RunAsyncOperations()
        {
            foreach (AsyncOperation op in s_AsyncOperations.ToArray())
            {
                if (op.m_Progress < 0.9f)
                {
                    // Loading a level takes a few frames (chosen: 0.3 of the progress per frame).
                    op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    s_AsyncOperations.Remove(op);
                    if (op.m_LevelIndex >= 0) LoadLevelNow(op.m_LevelIndex);
                    op.m_Progress = 1f;
                }
            }
        }

        #endregion

        #region Messages

        private static readonly Dictionary<(Type, string), MethodInfo> s_MethodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless instance method of that name (any access, declared on the type or a base).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo found;
            if (s_MethodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            s_MethodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message (Awake, Start, Update...) if the behaviour declares it; errors are logged.</summary>
        internal static object CallMethod(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        /// <summary>Prints an exception a script threw (message and top stack frame), as Unity does, and carries on.</summary>
        internal static void LogException(Exception e)
        {
            string trace = e.StackTrace ?? string.Empty;
            int nl = trace.IndexOf('\n');
            string top = (nl >= 0 ? trace.Substring(0, nl) : trace).Trim();
            // Only the top frame of the stack trace is printed, whereas Unity's console keeps the
            // whole trace with the exception.
            Debug.LogError(e.GetType().Name + ": " + e.Message + (top.Length > 0 ? "\n  " + top : string.Empty));
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMethod(mb, "Awake");
            }
            if (mb.enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                CallMethod(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                CallMethod(mb, "OnDisable");
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb) || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (enabled) AwakeAndEnable(mb);
            else Disable(mb);
        }

        /// <summary>The object (now active in the hierarchy) and its active descendants: Awake where not yet, OnEnable.</summary>
        internal static void OnHierarchyActivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed) OnHierarchyActivated(child.m_GameObject);
            }
        }

        /// <summary>The object (about to leave the active hierarchy) and its active descendants: OnDisable, coroutines stop.</summary>
        internal static void OnHierarchyDeactivating(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    Disable(mb);
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed) OnHierarchyDeactivating(child.m_GameObject);
            }
        }

        #endregion

        #region Destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        private static void RunPendingDestroy()
        {
            if (s_PendingDestroy.Count == 0) return;
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                if (s_PendingDestroy[i].Value <= Time.s_Time + 1e-6)
                {
                    due.Add(s_PendingDestroy[i].Key);
                    s_PendingDestroy.RemoveAt(i--);
                }
            }
            foreach (Object obj in due)
            {
                if (!obj.m_Destroyed) DestroyNow(obj);
            }
        }

        /// <summary>Removes that very item (engine objects compare equal once destroyed, so List.Remove won't do).</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        /// <summary>Destroys a GameObject (with its children) or a component now: OnDisable, OnDestroy, then gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.m_Destroyed) Disable(mb);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) CallMethod(mb, "OnDestroy");
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                    RemoveRef(s_Objects, g);
                }
                if (go.transform.m_Parent != null) RemoveRef(go.transform.m_Parent.m_Children, go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_Awoken) CallMethod(mb, "OnDestroy");
                }
                Forget(comp);
                if (comp.m_GameObject != null) RemoveRef(comp.m_GameObject.m_Components, comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                RemoveRef(s_Behaviours, mb);
                StopCoroutines(mb, co => true);
                s_Invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children) CollectTree(child.m_GameObject, tree);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner) && match(co))
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.</summary>
        private static void Advance(Coroutine co)
        {
            co.m_LastFrame = Time.frameCount;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = yielded;
                if (yielded is WaitForSeconds w) co.m_ResumeTime = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        private static bool IsReady(Coroutine co)
        {
            if (co.m_LastFrame == Time.frameCount) return false;
            object wait = co.m_Wait;
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.s_Time >= co.m_ResumeTime - 1e-6;
            if (wait is WWW www) return www.isDone;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is Coroutine other) return other.m_Done;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed)
                {
                    Finish(co);
                    continue;
                }
                if (IsReady(co)) Advance(co);
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, due = Time.s_Time + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.target, target) && i.method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(entry) || entry.due > Time.s_Time + 1e-6) continue;
                if (entry.target.m_Destroyed)
                {
                    s_Invokes.Remove(entry);
                    continue;
                }
                s_Invokes.Remove(entry);
                if (FindMethod(entry.target.GetType(), entry.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.target.GetType().Name + "." + entry.method + " couldn't be called.");
                    continue;
                }
                CallMethod(entry.target, entry.method);
            }
        }

        #endregion

        #region The missing scene

        private static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Fields the scene would have set: public instance fields, not [NonSerialized].</summary>
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_SerializedFields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050 // [NonSerialized] is how Unity scripts opt a public field out of serialization.
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
#pragma warning restore SYSLIB0050
                    // Only public fields count here. Unity also serializes non-public fields
                    // marked [SerializeField], which this stub neither fills nor copies on
                    // Instantiate.
                    if (f.IsPublic) list.Add(f);
                }
            }
            s_SerializedFields[type] = list;
            return list;
        }

        /// <summary>
        /// For a game script, what the scene (or Unity's serializer) would have set: each null serialized field of type
        /// GameObject, Transform or an engine/plug-in component type gets a blank child object named after the field
        /// (holding that component); a null string becomes "" and a null AnimationCurve a linear 0-to-1 curve over
        /// [0, 1] (chosen: the scene's curves are missing). Fields of game types, arrays and lists are left alone.
        /// </summary>
        internal static void FillBlankFields(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            if (type.Assembly == typeof(GameObject).Assembly) return;
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    if (f.GetValue(mb) == null) f.SetValue(mb, string.Empty);
                    continue;
                }
                if (ft == typeof(AnimationCurve))
                {
                    if (f.GetValue(mb) == null) f.SetValue(mb, AnimationCurve.Linear(0f, 0f, 1f, 1f));
                    continue;
                }
                bool isGameObject = ft == typeof(GameObject);
                bool isTransform = ft == typeof(Transform);
                bool isEngineComponent = !isTransform && ft.Assembly == typeof(GameObject).Assembly && GameObject.CanCreateBlank(ft);
                if (!isGameObject && !isTransform && !isEngineComponent) continue;
                if (f.GetValue(mb) is Object current && current != null) continue;
                // In Unity an unassigned reference stays null. This stub instead gives each such
                // field a new child object under the behaviour's own transform.
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(mb.transform, false);
                if (isGameObject) f.SetValue(mb, child);
                else if (isTransform) f.SetValue(mb, child.transform);
                else f.SetValue(mb, child.AddComponent(ft));
            }
        }

        #endregion

        #region Instantiate

        private static readonly Dictionary<Type, List<FieldInfo>> s_CopyFields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Fields an Instantiate copies: the serialized ones of a game script, every field of an engine/plug-in component.</summary>
        private static List<FieldInfo> CopyFields(Type type)
        {
            List<FieldInfo> list;
            if (s_CopyFields.TryGetValue(type, out list)) return list;
            if (type.Assembly != typeof(GameObject).Assembly)
            {
                list = SerializedFields(type);
            }
            else
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
            }
            s_CopyFields[type] = list;
            return list;
        }

        /// <summary>Deep copy of a GameObject hierarchy (or of a component's object, returning the matching component).</summary>
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (FieldInfo f in CopyFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = CloneTree(sourceRoot, map);
            rootCopy.name = sourceRoot.name + "(Clone)";

            // Copy component fields, pointing references into the copied hierarchy at the copies.
            foreach (var pair in map)
            {
                if (!(pair.Key is Component src) || src is Transform) continue;
                Component dst = (Component)pair.Value;
                foreach (FieldInfo f in CopyFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
                if (src is Behaviour b) ((Behaviour)dst).SetEnabledSilently(b.enabled);
            }

            Transform rt = rootCopy.transform;
            if (parent != null) rt.SetParent(parent, false);
            if (placed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else if (parent == null)
            {
                rt.position = sourceRoot.transform.position;
                rt.rotation = sourceRoot.transform.rotation;
            }

            // Awake and OnEnable once the whole copy exists.
            if (rootCopy.activeInHierarchy) OnHierarchyActivated(rootCopy);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                if (copy is MonoBehaviour mb) s_Behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(childCopy.transform);
            }
            return dst;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other value is handed over as is, so an instance of a plain serializable class
            // ends up shared by the original and the copy. Unity's Instantiate gives the copy its
            // own instance.
            return value;
        }

        #endregion
    }

    /// <summary>Simulated time: each frame adds 1/30 s times timeScale.</summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        private static float s_DeltaTime;
        private static int s_FrameCount;
        private static float s_TimeScale = 1f;

        /// <summary>Game seconds since the start (scaled).</summary>
        public static float time
        {
            get { return (float)s_Time; }
        }

        /// <summary>Scaled length of the current frame.</summary>
        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            // Every frame lasts exactly 1/30 s of unscaled time, whereas Unity measures the real
            // length of each frame.
            s_DeltaTime = Engine.FrameSeconds * s_TimeScale;
            s_UnscaledTime += Engine.FrameSeconds;
            s_Time += s_DeltaTime;
        }

        internal static void ResetTime()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }

    /// <summary>Base of the values a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A coroutine yielding this resumes once that many scaled game seconds have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeTime;
        internal int m_LastFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }
    }

    /// <summary>An asynchronous level load; done once loaded (which waits for allowSceneActivation).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal int m_LevelIndex = -1;

        public bool isDone
        {
            get { return m_Progress >= 1f; }
        }

        /// <summary>0 to 0.9 while loading; 1 once done.</summary>
        public float progress
        {
            get { return m_Progress; }
        }

        /// <summary>While false the load stops at progress 0.9.</summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
