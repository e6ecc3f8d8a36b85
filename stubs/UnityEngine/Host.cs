/*
 * Stand-in for the Unity engine's player loop and scene loading (not Unity's code). The host (a test
 * or the example) registers a builder for each scene name, loads a scene and steps frames; each frame
 * runs pending Awakes and Starts, physics, Update, coroutines, the Starts of what those made,
 * LateUpdate, then destroys and a requested scene load. Also the copy that Object.Instantiate makes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly HashSet<GameObject> liveSet = new HashSet<GameObject>();
        static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool inFrame;
        static double clock; // game time kept in double, as the engine does, so long runs do not drift
        internal static string sceneName = "";
        internal static string requestedScene;

        // host side: every scene load in order, and what the scripts threw (the engine logs and goes on)
        public static readonly List<string> loadedScenes = new List<string>();
        public static readonly List<Exception> errors = new List<Exception>();

        // host side: a fresh engine, with its saves and preferences in the given folder
        public static void Reset(string persistentDataPath)
        {
            live.Clear(); liveSet.Clear(); pendingAwake.Clear(); pendingDestroy.Clear();
            scenes.Clear(); loadedScenes.Clear(); errors.Clear();
            sceneName = ""; requestedScene = null; inFrame = false;
            Time.timeScale = 1f; Time.time = 0f; clock = 0; Time.unscaledTime = 0f; Time.frameCount = 0; Time.deltaTime = Time.fixedDeltaTime;
            Application.SetPersistentDataPath(persistentDataPath);
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.NotReachable;
            Input.ResetAll();
            Physics2D.ResetState();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            GoogleMobileAds.Api.AdHost.Reset();
        }

        // host side: the builder that makes the scene's objects when the scene loads
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // host side: loads a scene at once (the way the engine opens the first scene)
        public static void LoadScene(string name)
        {
            requestedScene = name;
            DoSceneLoad();
        }

        // host side: turns a GameObject made by the host into a prefab that stays out of the scene
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in AllIn(go.transform)) { live.Remove(t.gameObject); liveSet.Remove(t.gameObject); }
            go.isPrefab = true;
            pendingAwake.RemoveAll(b => b.transform.IsChildOf(go.transform));
            return go;
        }

        public static string activeScene { get { return sceneName; } }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            Step(frames);
        }

        // Steps frames until the condition holds or the time runs out; true when it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            // Each frame advances time by exactly fixedDeltaTime times timeScale, so deltaTime
            // never varies in this stub, unlike Unity, where it is the measured length of the
            // previous frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            Time.unscaledTime += Time.fixedDeltaTime;
            Input.BeginFrame();
            FlushAwake();
            StartPending();
            // Physics steps exactly once per frame here, whereas Unity steps it zero or more times
            // per frame on its own fixed timestep.
            Physics2D.Simulate();
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Invoke(b, "Update", null);
            foreach (Behaviour b in Behaviours()) if (b is MonoBehaviour mb) mb.StepCoroutines();
            StartPending();
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Invoke(b, "LateUpdate", null);
            RunDestroys();
            if (requestedScene != null) DoSceneLoad();
            inFrame = false;
        }

        // Starts the behaviours not yet started, and those that their Starts make, within the frame.
        static void StartPending()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in Behaviours())
                    if (!b.started && b.awoken && b.isActiveAndEnabled)
                    {
                        b.started = any = true;
                        object r = Invoke(b, "Start", null);
                        if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
                    }
            }
        }

        static void DoSceneLoad()
        {
            string name = requestedScene;
            requestedScene = null;
            foreach (GameObject go in live.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            pendingDestroy.Clear();
            sceneName = name;
            loadedScenes.Add(name);
            bool was = inFrame;
            inFrame = false;
            // A name with no registered builder still destroys the current scene and becomes the
            // active name with nothing built, whereas Unity refuses to load a scene that is not in
            // the build and logs an error.
            if (scenes.TryGetValue(name, out Action build)) build();
            FlushAwake();
            inFrame = was;
        }

        internal static void RequestScene(string name) { requestedScene = name; }

        internal static IEnumerable<GameObject> Live() { return live.ToArray(); }

        internal static bool Contains(GameObject go) { return liveSet.Contains(go); }

        internal static void Register(GameObject go) { live.Add(go); liveSet.Add(go); }

        static List<Behaviour> Behaviours()
        {
            List<Behaviour> all = new List<Behaviour>();
            foreach (GameObject go in live)
                foreach (Component c in go.components)
                    if (c is Behaviour b && !b.destroyed) all.Add(b);
            return all;
        }

        // The live components of type T on active objects.
        internal static List<T> Active<T>() where T : Component
        {
            List<T> all = new List<T>();
            foreach (GameObject go in live)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !t.destroyed) all.Add(t);
            return all;
        }

        internal static List<Collider2D> Colliders() { return Active<Collider2D>().FindAll(c => c.enabled); }

        // A component added while the host builds a scene wakes once the scene is built (its fields
        // set, as the engine's loader does); one added during a frame wakes at once.
        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b) || c.gameObject.isPrefab) return;
            if (!liveSet.Contains(c.gameObject)) return;
            pendingAwake.Add(b);
            if (inFrame) FlushAwake();
        }

        static void FlushAwake()
        {
            while (pendingAwake.Count > 0)
            {
                Behaviour[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Behaviour b in batch) Wake(b);
            }
        }

        static void Wake(Behaviour b)
        {
            if (b.awoken || b.destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Invoke(b, "Awake", null);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null);
        }

        internal static void ActiveChanged(List<GameObject> affected, bool nowActive)
        {
            foreach (GameObject go in affected)
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (nowActive)
                    {
                        if (!b.awoken) { if (inFrame) Wake(b); else pendingAwake.Add(b); }
                        else if (b.enabled) Invoke(b, "OnEnable", null);
                    }
                    else
                    {
                        if (b.awoken && b.enabled) Invoke(b, "OnDisable", null);
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
        }

        internal static void Send(Behaviour b, string message, object arg = null)
        {
            Invoke(b, message, arg);
        }

        // Sends a message to every behaviour of the object, as the engine does for physics events.
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed && b.awoken && go.activeInHierarchy) Invoke(b, message, arg);
        }

        static object Invoke(Behaviour b, string message, object arg)
        {
            MethodInfo m = Messages.Find(b.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.time > Time.time + 1e-5f) continue;
                pendingDestroy.Remove(d);
                if (d.obj is GameObject go) DestroyNow(go);
                else if (d.obj is Component c && !(c is Transform)) DestroyComponent(c);
                else d.obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Invoke(b, "OnDisable", null);
            if (c is Behaviour w && w.awoken) Invoke(w, "OnDestroy", null);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform t in AllIn(go.transform))
            {
                GameObject g = t.gameObject;
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Behaviour b && b.awoken && b.enabled) Invoke(b, "OnDisable", null);
                // As in the engine, OnDestroy reaches the behaviours of objects that were once active.
                foreach (Component c in g.components) if (c is Behaviour b && b.awoken) Invoke(b, "OnDestroy", null);
                foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
                g.destroyed = true;
                live.Remove(g);
                liveSet.Remove(g);
            }
            go.transform.Attach(null);
        }

        internal static List<Transform> AllIn(Transform root)
        {
            List<Transform> all = new List<Transform> { root };
            for (int i = 0; i < all.Count; i++) all.AddRange(all[i].children);
            return all;
        }
    }

    // The copy Object.Instantiate makes: the whole hierarchy with the serialized field values of its
    // components, references into the copied hierarchy pointing at the copies.
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Vector3 position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be copied in this stub, while Unity's
            // Instantiate also copies other objects such as ScriptableObjects or materials.
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a component");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.transform.localPosition = position;
            copy.transform.localScale = source.transform.lossyScale;
            copy.name = source.name + "(Clone)";
            foreach (Transform t in Host.AllIn(copy.transform)) Host.Register(t.gameObject);
            foreach (Transform t in Host.AllIn(copy.transform))
                foreach (Component c in t.gameObject.components.ToArray()) Host.ComponentAdded(c);
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeState = source.activeState;
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            go.transform.Attach(parent);
            foreach (Transform child in source.transform.children) CopyObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    bool serialized = builtIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || !Copyable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Copyable(Type t)
        {
            // Every struct counts as copyable here, while Unity copies only structs it can
            // serialize, such as those marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            // Fields of any other class type are skipped, so a [Serializable] class field keeps
            // its default in the copy, whereas Unity deep-copies such fields.
            return false;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { sceneName = Host.sceneName }; }

        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.RequestScene(sceneName);
            return new AsyncOperation(sceneName);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly string scene;
        internal AsyncOperation(string scene) { this.scene = scene; }
        /// <summary>
        /// The stub has no progress or allowSceneActivation, and isDone turns true once the request
        /// is taken at the end of the frame or replaced by another request, unlike Unity, whose
        /// async load runs in the background over several frames.
        /// </summary>
        public bool isDone { get { return Host.requestedScene != scene; } }
    }
}
