// Stand-in for the Unity engine core (UnityEngine): objects, the GameObject tree, components, lifecycle, coroutines, and the host loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [SerializeField] internal string m_Name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        // Unity's fake null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, unlike Unity's, which treats a destroyed object as
        /// equal to null just as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        /// <summary>
        /// Destroys at once in this stub, unlike Unity, which defers destruction to the end of the
        /// current frame. OnDisable, OnDestroy and fake null have all happened before this call
        /// returns.
        /// </summary>
        public static void Destroy(Object obj) { EngineHost.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.roots.ToArray().SelectMany(r => EngineHost.Walk(r, false))
                .SelectMany(go => go.components.OfType<T>().Concat(new[] { go }.OfType<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed) EngineHost.EnabledChanged(mb);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(c => c.owner == this); }

        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.PendingInvoke(this, methodName, EngineHost.time + time, Time.frameCount + 1)); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Message(so, "Awake");
            EngineHost.Message(so, "OnEnable");
            return so;
        }
    }

    public class GameObject : Object
    {
        internal bool dontDestroyOnLoad;
        [SerializeField] private bool m_IsActive = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true, typeof(Transform)) { }

        internal GameObject(string name, bool addToScene, Type transformType)
        {
            m_Name = name;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.m_GameObject = this;
            components.Add(tr);
            if (addToScene) EngineHost.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return m_IsActive; } }
        public bool activeInHierarchy { get { return m_IsActive && (transform.m_Parent == null || transform.m_Parent.m_GameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            bool was = activeInHierarchy;
            m_IsActive = value;
            EngineHost.HierarchyActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (c is Transform tr)
            {
                // A RectTransform replaces the plain Transform, as in Unity.
                transform.MoveLinksTo(tr);
                components[0] = tr;
                return tr;
            }
            components.Add(c);
            // While EngineHost.Loading is set, Awake and OnEnable wait for EndLoading. Unity calls
            // Awake inside AddComponent on an active object.
            if (c is MonoBehaviour mb && !EngineHost.Loading && activeInHierarchy) EngineHost.Activate(new List<MonoBehaviour> { mb });
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return EngineHost.Walk(this, includeInactive).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                received |= EngineHost.CallByName(mb, methodName, value, true);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 position
        {
            // Only parent positions are added here. Unity also applies each parent's rotation and
            // scale, so a child of a scaled or rotated parent gets another world position there;
            // the setter inverts only this sum.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Transform parent { get { return m_Parent; } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex() { return m_Parent == null ? EngineHost.roots.IndexOf(gameObject) : m_Parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) Reinsert(EngineHost.roots, gameObject, index);
            else Reinsert(m_Parent.children, this, index);
        }

        static void Reinsert<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Detach();
            m_Parent = p;
            if (p == null) EngineHost.roots.Add(gameObject); else p.children.Add(this);
            if (worldPositionStays) position = world;
            EngineHost.HierarchyActiveChanged(gameObject, was);
        }

        internal void Detach()
        {
            if (m_Parent == null) EngineHost.roots.Remove(gameObject); else m_Parent.children.Remove(this);
            m_Parent = null;
        }

        internal void MoveLinksTo(Transform other)
        {
            other.m_Parent = m_Parent;
            other.children = children;
            foreach (Transform c in children) c.m_Parent = other;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = other;
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalScale = m_LocalScale;
        }
    }

    public class RectTransform : Transform { }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Coroutine waitFor;
        internal double resumeTime;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)EngineHost.time; } }
        /// <summary>
        /// Equals deltaTime because this stub has no Time.timeScale to scale by.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Equals time in this stub, unlike Unity, which moves fixedTime forward in steps of
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, whose path is fixed by platform and product, this stub takes the
                // PERSISTENT_DATA_PATH environment variable, or else a .sphinx folder in the user
                // profile. The folder is created on every read.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sphinx");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only sets QuitRequested for the host loop to read, unlike Unity's Quit, which shuts the
        /// player down.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message ?? "Null"); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + (message ?? "Null")); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message ?? "Null")); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    // The host's side: what the Unity player does around the scripts (not part of Unity's API).
    public static class EngineHost
    {
        public static bool Loading { get; set; }
        public static bool QuitRequested { get; set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static double time;
        const double Epsilon = 1e-5;

        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour target; public readonly string method; public readonly double due; public readonly int frame;
            public PendingInvoke(MonoBehaviour target, string method, double due, int frame) { this.target = target; this.method = method; this.due = due; this.frame = frame; }
        }

        public static void EndLoading()
        {
            Loading = false;
            Activate(roots.ToArray().SelectMany(r => Walk(r, false)).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList());
        }

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            time += deltaTime;

            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Message(mb, "Start");
                }
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && Live(mb)) Message(mb, "Update");

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.waitFor != null ? co.waitFor.done : Time.frameCount >= co.resumeFrame && time + Epsilon >= co.resumeTime)
                    Advance(co);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (PendingInvoke inv in invokes.ToArray())
                if (Time.frameCount >= inv.frame && time + Epsilon >= inv.due)
                {
                    invokes.Remove(inv);
                    if (inv.target == null) continue;
                    if (!CallByName(inv.target, inv.method, null, false))
                        Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                }

            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && Live(mb)) Message(mb, "LateUpdate");
        }

        // Forgets everything; OnDestroy still reaches awakened components so static singletons (UniRx's dispatcher) let go.
        public static void Reset()
        {
            GameObject[] all = roots.SelectMany(r => Walk(r, true)).ToArray();
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            foreach (GameObject go in all)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken) Message(mb, "OnDestroy");
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Loading = false;
            QuitRequested = false;
            Resources.cache.Clear();
            TouchScript.TouchManager.ResetInstance();
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Walk(child.m_GameObject, includeInactive))
                    yield return g;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return roots.ToArray().SelectMany(r => Walk(r, false)).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Live).ToList();
        }

        // Awake for all first, then OnEnable, each only once and only while still active.
        internal static void Activate(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    Message(mb, "Awake");
                }
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.onEnableCalled && Live(mb))
                {
                    mb.onEnableCalled = true;
                    Message(mb, "OnEnable");
                }
        }

        static void Deactivate(IEnumerable<MonoBehaviour> behaviours, bool all = false)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.onEnableCalled && (all || !(mb.enabled && mb.gameObject.activeInHierarchy)))
                {
                    mb.onEnableCalled = false;
                    Message(mb, "OnDisable");
                }
            StopCoroutines(c => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            List<MonoBehaviour> subtree = Walk(go, true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            if (!now) Deactivate(subtree);
            else if (!Loading) Activate(subtree);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) { if (!Loading && mb.gameObject.activeInHierarchy) Activate(new List<MonoBehaviour> { mb }); }
            else Deactivate(new[] { mb });
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform tr) obj = tr.gameObject;
            // OnDisable while still in the tree, OnDestroy once out of it (FindObjectOfType no longer sees it), then fake null.
            if (obj is GameObject go)
            {
                List<GameObject> all = Walk(go, true).ToList();
                List<MonoBehaviour> behaviours = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                Deactivate(behaviours, true);
                go.transform.Detach();
                foreach (MonoBehaviour mb in behaviours) if (mb.awoken) Message(mb, "OnDestroy");
                foreach (GameObject g in all) g.destroyed = true;
                foreach (Component c in all.SelectMany(g => g.components)) c.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Deactivate(new[] { mb }, true);
                c.m_GameObject.components.Remove(c);
                if (c is MonoBehaviour mb2 && mb2.awoken) Message(mb2, "OnDestroy");
            }
            obj.destroyed = true;
            StopCoroutines(co => co.owner.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (which(co)) co.done = true;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    foreach (Coroutine parent in coroutines.ToArray())
                        if (parent.waitFor == co && !parent.done) Advance(parent);
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            object y = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = time;
            // Every other yielded value, including null, WaitForEndOfFrame, WaitForFixedUpdate and
            // AsyncOperation, resumes on the next Frame. Unity resumes WaitForEndOfFrame later in
            // the same frame and an AsyncOperation once it is done.
            if (y is WaitForSeconds w) co.resumeTime = time + w.m_Seconds;
            else if (y is Coroutine c) co.waitFor = c;
            else if (y is IEnumerator e) co.waitFor = StartCoroutine(co.owner, e);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        internal static void Message(object target, string name) { CallByName(target, name, null, false); }

        // Calls the most derived method of that name taking no argument or one that accepts value; exceptions are logged as Unity does.
        internal static bool CallByName(object target, string name, object value, bool withValue)
        {
            MethodInfo m = Methods(target.GetType(), name).OrderBy(mi => withValue && mi.GetParameters().Length == 0).FirstOrDefault(mi =>
            {
                ParameterInfo[] ps = mi.GetParameters();
                return ps.Length == 0 || (withValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)));
            });
            if (m == null) return false;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    // Instantiate: copies what Unity serializes (public or [SerializeField] fields), with references into the copied hierarchy pointed at the copy.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                Object copy = NewInstance(original.GetType()) as Object;
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject clone = CloneTree(srcGo, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            clone.m_Name = srcGo.m_Name + "(Clone)";
            clone.transform.m_Parent = parent;
            if (parent == null) EngineHost.roots.Add(clone); else parent.children.Add(clone.transform);
            // As with AddComponent, while Loading is set the copy's Awake and OnEnable wait for
            // EndLoading, whereas Unity runs them inside Instantiate.
            if (!EngineHost.Loading && clone.activeInHierarchy)
                EngineHost.Activate(EngineHost.Walk(clone, false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList());
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, false, src.transform.GetType());
            map[src] = go;
            map[src.transform] = go.transform;
            CopyFields(src, go, map);
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)NewInstance(c.GetType());
                copy.m_GameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (TryCopy(f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
                }
        }

        static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out object mapped)) result = mapped;
                return true;
            }
            // Delegates are copied here and retargeted at copied objects. Unity serializes no
            // delegates, so its Instantiate does not carry over listeners added at runtime with
            // AddListener.
            if (v is Delegate d)
            {
                result = Delegate.Combine(d.GetInvocationList().Select(x =>
                    x.Target != null && map.TryGetValue(x.Target, out object to) ? Delegate.CreateDelegate(x.GetType(), to, x.Method) : x).ToArray());
                return true;
            }
            if (v.GetType().IsValueType) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (TryCopy(a.GetValue(i), map, depth + 1, out object e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v)
                    copy.Add(TryCopy(item, map, depth + 1, out object e) ? e : null);
                result = copy;
                return true;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                result = NewInstance(v.GetType());
                CopyFields(v, result, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
