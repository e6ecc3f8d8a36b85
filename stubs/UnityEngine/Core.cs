/*
 * Stand-in for the Unity engine's object model (not Unity's code): objects, game objects,
 * components, behaviours with their messages and coroutines, transforms and game time. Nothing is
 * drawn; what the game would show is state a test can read. The frame loop lives in Host.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsAlive { get { return !destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.IsAlive; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Host.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Called on a child object, this stub marks that object's root and so keeps the whole
            // hierarchy across loads, unlike Unity, which works only on root objects and otherwise
            // just logs a warning.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored in this stub and the copy takes only the position,
            // unlike Unity, which applies both to the new object.
            return Cloner.Clone(original, position);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeState = true;
        internal bool isPrefab;
        internal bool keepOnLoad;
        string tagName = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Register(this);
        }

        // Instantiate's bare copy: no components yet, and not in the scene until the copy registers it.
        internal GameObject(string name, bool bare)
        {
            this.name = name;
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public string tag { get { return tagName; } set { tagName = value; } }
        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf { get { return activeState; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeState || isPrefab || !Host.Contains(this)) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeState == value) return;
            List<GameObject> affected = new List<GameObject>();
            CollectActive(this, affected, !value);
            activeState = value;
            if (value) CollectActive(this, affected, false);
            Host.ActiveChanged(affected, value);
        }

        // Objects of this hierarchy that are (or become) active: before a switch off, or after a switch on.
        static void CollectActive(GameObject go, List<GameObject> into, bool before)
        {
            if (before && !go.activeInHierarchy) return;
            if (!before && (!go.activeInHierarchy || into.Contains(go))) return;
            into.Add(go);
            foreach (Transform child in go.transform.children) CollectActive(child.gameObject, into, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, keeping its place in the tree.
                Transform old = transform;
                if (old != null)
                {
                    t.localPosition = old.localPosition;
                    t.localScale = old.localScale;
                    t.Attach(old.parent);
                    foreach (Transform child in old.children.ToArray()) child.Attach(t);
                    old.Attach(null);
                    components.Remove(old);
                }
                components.Insert(0, t);
                transform = t;
            }
            else components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.Live())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here because this stub only compares strings, unlike
            // Unity, which throws when the tag is not defined in the project.
            foreach (GameObject go in Host.Live())
                if (go.tagName == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, unlike Unity, which throws when
            // the tag is not defined.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Host.Live())
                if (go.tagName == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        internal override bool IsAlive { get { return !destroyed && owner != null && !owner.destroyed; } }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }
        public override string name { get { return owner?.name; } set { if (owner != null) owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started;
        bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState == value) return;
                enabledState = value;
                if (awoken && owner != null && owner.activeInHierarchy)
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
                if (!value && this is Collider2D collider) Physics2D.EndContacts(collider);
            }
        }

        public bool isActiveAndEnabled { get { return enabledState && owner != null && owner.activeInHierarchy; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingOn;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        // Runs the routine until it yields something not yet satisfied; returns false when it ends.
        internal bool Advance()
        {
            while (!done)
            {
                if (waitingOn != null && !Satisfied(waitingOn)) return true;
                waitingOn = null;
                if (stack.Count == 0) { done = true; break; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Host.Report(e); done = true; break; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y == null) { waitingOn = new WaitFrame(Time.frameCount); return true; }
                if (y is WaitForSeconds w) { waitingOn = new WaitUntilTime(Time.time + w.seconds); continue; }
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
            }
            return false;
        }

        static bool Satisfied(object w)
        {
            if (w is WaitFrame f) return Time.frameCount > f.frame;
            if (w is WaitUntilTime t) return Time.time >= t.time - 1e-5f;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation a) return a.isDone;
            return true;
        }

        sealed class WaitFrame { public readonly int frame; public WaitFrame(int f) { frame = f; } }
        sealed class WaitUntilTime { public readonly float time; public WaitUntilTime(float t) { time = t; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines) if (c.routine == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        // As in the engine, a name stops only the coroutines started by that name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.methodName == methodName) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && owner != null && owner.activeInHierarchy) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        Vector3 scale = Vector3.one;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local); }
            set { local = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
        }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void Translate(Vector3 translation) { position += translation; }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTransform) if (t == other) return true;
            return false;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Returns the raw deltaTime with no smoothing, unlike Unity, where smoothDeltaTime is a
        /// smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Returns fixedDeltaTime, which is 1/60 unless set, instead of the real frame time that
        /// Unity reports regardless of timeScale.
        /// </summary>
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
    }

    // Finds the message methods a behaviour declares, private ones and those of its base classes too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            cache[(type, name)] = found;
            return found;
        }
    }
}
