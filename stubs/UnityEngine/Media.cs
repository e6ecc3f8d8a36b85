/*
 * Stand-in for the Unity engine's sprites, renderers, animator, audio and camera, written for the
 * game scripts in src/. It is not Unity's code: only the members the scripts call, plus a few
 * host-side members (marked "host side") that tests use to set up and observe play.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        // host side: a blank placeholder sprite (there are no image assets).
        public static Sprite Create(string name) { var s = new Sprite(); s.name = name; return s; }
    }

    // In Unity a Renderer is a Component (not a Behaviour) that still has an enabled flag.
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
        public int sortingOrder;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        // Matches the bare state name or the name with its layer path ("Base Layer.Name").
        public bool IsName(string name)
        {
            return state != null && (name == state || name == "Base Layer." + state);
        }
    }

    // There are no animation assets: the current state changes only through Play. Bools and
    // triggers are stored, and every trigger is logged for tests.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> setTriggers = new HashSet<string>();

        [NonSerialized] string currentState;                                          // name given to the last Play, or null (runtime state, not copied by Instantiate)
        [NonSerialized] public List<string> triggers = new List<string>();            // host side: every SetTrigger name, in order

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(currentState); }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) ? v : setTriggers.Contains(name); }
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { setTriggers.Add(name); triggers.Add(name); }
        public bool IsTriggerSet(string name) { return setTriggers.Contains(name); } // host side: set and not reset
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        // host side: a silent clip with a name and a length in seconds.
        public static AudioClip Create(string name, float length) { var c = new AudioClip(); c.name = name; c.length = length; return c; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;        // while true, no AudioSource advances its play clock
        public static float volume = 1f;
    }

    // Plays nothing: it keeps a play clock in unscaled time (held while AudioListener.pause is set)
    // so that isPlaying is true for a clip's length, or for ever when looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;

        [NonSerialized] public List<string> played = new List<string>();  // host side: names of every clip started (Play, playOnAwake, PlayOneShot)
        [NonSerialized] public AudioClip lastClip;                        // host side: the clip started last

        [NonSerialized] float pausedTime;           // unscaled time spent under AudioListener.pause
        [NonSerialized] bool playing;               // main clip started and not stopped
        [NonSerialized] float startClock;           // clock when the main clip started
        [NonSerialized] float oneShotEndClock = float.NegativeInfinity;

        float Clock { get { return Time.unscaledTime - pausedTime; } }

        public bool isPlaying
        {
            get
            {
                float now = Clock;
                if (playing && clip != null && (loop || now - startClock < clip.length)) return true;
                return now < oneShotEndClock;
            }
        }

        public float time // seconds into the main clip
        {
            get
            {
                if (!playing || clip == null) return 0f;
                float t = Clock - startClock;
                return loop && clip.length > 0f ? t % clip.length : Math.Min(t, clip.length);
            }
        }

        public void Play()
        {
            if (isActiveAndEnabled) Begin(clip);
        }

        void Begin(AudioClip c)
        {
            if (c == null) return;
            playing = true;
            startClock = Clock;
            Record(c);
        }

        public void Stop() { playing = false; oneShotEndClock = float.NegativeInfinity; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null) return;
            oneShotEndClock = Math.Max(oneShotEndClock, Clock + clip.length);
            Record(clip);
        }

        void Record(AudioClip c) { played.Add(c.name); lastClip = c; }

        // Called by the core when the source becomes active and enabled.
        void OnEnable() { if (playOnAwake) Begin(clip); }
        void OnDisable() { Stop(); }
        // The core calls Update every frame: while the listener is paused the clock stands still.
        void Update() { if (AudioListener.pause) pausedTime += Time.unscaledDeltaTime; }
    }

    // Orthographic (this is a 2D game), looking along +z without rotation.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // Viewport (0..1, 0..1, distance) to world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(p.x + (v.x * 2f - 1f) * w, p.y + (v.y * 2f - 1f) * h, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }
}
