// A stand-in for the Unity engine (not Unity itself): the frame loop, scenes, coroutines, time,
// input, 2D trigger exits and the console, which shows and plays what a player would see and hear.
// Engine and the Press, Release and PressKey of Input are the host's part: they are not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool loading;
        private static double time;
        private static int frame;

        /// <summary>Registers a scene by name as the code that makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void AddResource(string name, Object asset) => resources[name] = asset;

        /// <summary>A GameObject kept out of the running scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name) { prefab = true };
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Starts afresh: no objects, scenes, resources, prefs or input.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) o.Kill();
            scenes.Clear();
            resources.Clear();
            loads.Clear();
            coroutines.Clear();
            doomed.Clear();
            touching.Clear();
            PlayerPrefs.values.Clear();
            Input.Release();
            Input.Clear();
            Time.timeScale = 1;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and makes the scene's objects.</summary>
        public static void Load(string name)
        {
            if (!Has(name)) return;
            loads.Clear();
            foreach (GameObject o in objects.ToArray())
                if (!o.kept) o.Kill();
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject o in objects.ToArray()) o.Wake();
            Print("scene " + name);
        }

        internal static bool Has(string scene)
        {
            if (scenes.ContainsKey(scene)) return true;
            Debug.LogError("Scene '" + scene + "' couldn't be loaded: no scene of that name is registered");
            return false;
        }

        /// <summary>One frame of the given seconds, scaled by Time.timeScale.</summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            // There is no enabled flag here: every awoken behaviour on an active object gets Start
            // and Update, whereas Unity skips a disabled behaviour.
            List<MonoBehaviour> live = Live<MonoBehaviour>().FindAll(b => b.awoken);
            foreach (MonoBehaviour b in live)
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.frame < frame && time >= c.until) Resume(c);
            TriggerExits();
            // Destroyed objects and components get no OnDisable or OnDestroy call here, unlike
            // Unity.
            foreach (Object o in doomed)
                if (o is GameObject go) go.Kill();
                else if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            doomed.Clear();
            Input.Clear();
            AsyncOperation next = loads.Find(l => l.allowSceneActivation);
            if (next != null) Load(next.scene);
        }

        internal static List<T> Live<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject o in objects)
                if (o.activeInHierarchy)
                    foreach (Component c in o.components)
                        if (c is T t) found.Add(t);
            return found;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>Runs a coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        private static void Resume(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frame;
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator e = c.stack.Peek();
                    if (!e.MoveNext()) c.stack.Pop();
                    else if (e.Current is IEnumerator nested) c.stack.Push(nested);
                    else
                    {
                        c.until = e.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            coroutines.Remove(c);
        }

        /// <summary>OnTriggerExit2D to both objects when two boxes stop overlapping, where one is a
        /// trigger and one of the two has a Rigidbody2D.</summary>
        private static void TriggerExits()
        {
            List<(BoxCollider2D box, Vector3 at, bool body)> boxes = Live<BoxCollider2D>().ConvertAll(b => (b, b.transform.position, b.GetComponent<Rigidbody2D>() != null));
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, p, aBody) = boxes[i];
                    var (b, q, bBody) = boxes[j];
                    // Only trigger exits exist here, between axis-aligned boxes with no offset or
                    // rotation; Unity also sends OnTriggerEnter2D and OnTriggerStay2D and handles
                    // other collider shapes.
                    if ((aBody || bBody) && (a.isTrigger || b.isTrigger)
                        && Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y)
                        now.Add((a, b));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(a.gameObject, b);
                    Send(b.gameObject, a);
                }
            touching = now;
        }

        private static void Send(GameObject to, Collider2D other)
        {
            foreach (MonoBehaviour b in to.components.FindAll(c => c is MonoBehaviour))
                Call(b, "OnTriggerExit2D", other);
        }

        /// <summary>Calls a behaviour's method found by name, private ones included, as Unity does;
        /// an exception is logged and play goes on.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.Message);
            }
        }

        internal static void Print(string line) => Console.WriteLine(line);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int frame;
        internal double until;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        private static bool held, released;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// Only the left button (0) can be held here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>The left button held, the pointer at screen pixel x, y (origin bottom left).</summary>
        public static void Press(float x, float y)
        {
            held = true;
            mousePosition = new Vector3(x, y, 0);
        }

        /// <summary>Releases the left button: GetMouseButtonUp is true in the next frame.</summary>
        public static void Release()
        {
            released |= held;
            held = false;
        }

        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void Clear()
        {
            released = false;
            keys.Clear();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, in memory, and Engine.Reset clears them; Unity's PlayerPrefs also
        /// hold floats and strings and are saved between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal string scene;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out Object asset) ? asset as T : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log " + message);
        public static void LogWarning(object message) => Engine.Print("warning " + message);
        public static void LogError(object message) => Engine.Print("error " + message);
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2,
    }

    public static class Handheld
    {
        /// <summary>
        /// Nothing plays and the call returns at once, and the colour and control mode are ignored;
        /// Unity plays the movie full screen on a handheld device.
        /// </summary>
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => Engine.Print("movie " + path);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The switch happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation load = new AsyncOperation { scene = sceneName };
            if (Engine.Has(sceneName)) Engine.loads.Add(load);
            return load;
        }
    }
}
