// Plain stand-in for the Unity engine (not Unity): only the members that the app's scripts call,
// with the engine's behaviour done plainly (object tree, components, player loop, PlayerPrefs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString() => name;

        /// <summary>
        /// Only a GameObject can be copied here: the cast fails for a component, which Unity clones
        /// along with its object. The copy also keeps the original's name, where Unity appends
        /// (Clone).
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone((GameObject)original, map);
            foreach (var b in map.Values.OfType<UI.Button>()) b.onClick = b.onClick.Remap<UI.Button.ButtonClickedEvent>(map);
            return copy;
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components.Skip(1))
            {
                var n = (Component)c.MemberwiseClone();
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform) Clone(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        /// <summary>
        /// Acts at once and always takes the whole object, even when given a component; Unity
        /// removes only that component, and only at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.SetParent(null);
            GameObject.roots.Remove(go);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
            roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy =>
            active && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : roots.Contains(this));

        /// <summary>
        /// Only the flag changes; Unity's OnEnable and OnDisable are not called.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Unity calls Awake during AddComponent; here nothing runs until the script's Start, in a
        /// later Player.Frame at the earliest.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) Player.behaviours.Add(m);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            foreach (var r in roots.ToArray())
            {
                var found = Search(r.transform, name);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        static Transform Search(Transform t, string name)
        {
            if (!t.gameObject.activeSelf) return null;
            if (t.name == name) return t;
            foreach (Transform c in t)
            {
                var found = Search(c, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            if (c.Step()) Player.coroutines.Add(c);
            return c;
        }
    }

    public class Coroutine
    {
        readonly IEnumerator routine;
        float resumeAt;

        internal Coroutine(IEnumerator routine) => this.routine = routine;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            if (routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            return true;
        }

        /// <summary>
        /// Yielding a WWW blocks the whole frame until the download ends, where Unity resumes on a
        /// later frame without blocking. Any other yielded value, a nested coroutine included,
        /// waits just one frame, though Unity waits for a nested coroutine to finish.
        /// </summary>
        internal bool Ready()
        {
            if (routine.Current is WaitForSeconds) return Time.time >= resumeAt;
            if (routine.Current is WWW www) www.Wait();
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else GameObject.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else GameObject.roots.Add(gameObject);
        }

        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string n) => children.Find(c => c.name == n);

        /// <summary>Walks a copy of the children, so a Destroy inside the loop does not break it.</summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color black => new Color { a = 1 };
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state { get; private set; } = string.Empty;
        public float normalizedTime { get; private set; }

        public void Play(string stateName) => state = stateName;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { fullPathHash = StringToHash("Base Layer." + state) };

        /// <summary>
        /// string.GetHashCode in .NET can differ from one run to the next, so these hashes agree
        /// only within a run; Unity's StringToHash gives the same value every time.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static void Set(string key, string value)
        {
            // Every change is written to the file at once, while Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            Values[key] = value;
            Save();
        }

        static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : string.Empty;
        public static int GetInt(string key) => int.TryParse(GetString(key), out var v) ? v : 0;
        public static float GetFloat(string key) =>
            float.TryParse(GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>The folder for saved state, set by the start.</summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        /// <summary>
        /// A settable field fixed at Android; Unity's Application.platform is read-only and reports
        /// the real platform.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        /// <summary>
        /// Only prints the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Registers a prefab of the scene; it leaves the scene, as an asset.</summary>
        public static void Register(string path, GameObject prefab)
        {
            GameObject.roots.Remove(prefab);
            assets[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = path };
            }
            return null;
        }

        internal static void Clear() => assets.Clear();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class WWW
    {
        readonly Task download;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url) => download = Get(url);

        async Task Get(string url)
        {
            try
            {
                using var client = new HttpClient(new SocketsHttpHandler { SslOptions = { CertificateChainPolicy = DeviceTrust() } });
                var response = await client.GetAsync(url);
                bytes = await response.Content.ReadAsByteArrayAsync();
                error = response.IsSuccessStatusCode ? string.Empty : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                bytes = new byte[0];
                error = e.Message;
            }
        }

        /// <summary>The device's roots: the system's, or those in the file that SSL_CERT_FILE names.</summary>
        static X509ChainPolicy DeviceTrust()
        {
            var file = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            if (file == null) return null;
            var policy = new X509ChainPolicy { TrustMode = X509ChainTrustMode.CustomRootTrust, RevocationMode = X509RevocationMode.NoCheck };
            policy.CustomTrustStore.ImportFromPemFile(file);
            return policy;
        }

        public bool isDone => download.IsCompleted;
        internal void Wait() => download.Wait();

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        /// <summary>
        /// Plays nothing and only prints the path, where Unity plays the movie full screen on a
        /// handheld device.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Console.WriteLine("PlayFullScreenMovie: " + path);
            return true;
        }
    }

    public static class GUI
    {
        internal static string pressed;
        internal static readonly List<string> drawn = new List<string>();

        /// <summary>
        /// The rectangle is ignored and nothing is drawn. A pending press is matched by label and
        /// taken by the first button with that text, where Unity reacts to a click inside the
        /// rectangle.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            drawn.Add(text);
            if (text != pressed) return false;
            pressed = null;
            return true;
        }
    }

    /// <summary>The player loop, for the start to call each frame.</summary>
    public static class Player
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static IReadOnlyList<GameObject> roots => GameObject.roots;
        /// <summary>The OnGUI buttons drawn in the last frame.</summary>
        public static IReadOnlyList<string> guiButtons => GUI.drawn;

        /// <summary>Presses the OnGUI button with that label in the next frame.</summary>
        public static void PressGUI(string label) => GUI.pressed = label;

        /// <summary>
        /// After ending shown ads, each frame runs only Start, Update, coroutines and OnGUI, in
        /// that order; Unity's other messages, such as Awake, OnEnable and LateUpdate, are never
        /// called.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Run(() => { Advertisements.Advertisement.End(); return true; });
            foreach (var b in Active().Where(b => !b.started))
            {
                if (!b.gameObject.activeInHierarchy) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (var b in Active()) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.Ready() && !Run(c.Step)) coroutines.Remove(c);
            }
            GUI.drawn.Clear();
            foreach (var b in Active()) Call(b, "OnGUI");
        }

        static MonoBehaviour[] Active() => behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToArray();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static object Call(MonoBehaviour b, string method)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object result = null;
            if (m != null) Run(() => { result = m.Invoke(b, null); return true; });
            return result;
        }

        /// <summary>Runs a step of the app; an exception is printed, as Unity's console would.</summary>
        public static bool Run(Func<bool> step)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return false;
            }
        }

        /// <summary>Taps a button: its listeners run, when it is active and interactable.</summary>
        public static bool Tap(UI.Button button)
        {
            if (!button.interactable || !button.gameObject.activeInHierarchy) return false;
            Run(() => { button.onClick.Invoke(); return true; });
            return true;
        }

        /// <summary>Empties the scene, as a new start of the player would find it.</summary>
        public static void Reset()
        {
            GameObject.roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Resources.Clear();
            GUI.pressed = null;
            Time.time = 0;
            Advertisements.Advertisement.showing = null;
        }
    }
}
