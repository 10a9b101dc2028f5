// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement, TMPro):
// only the members that src/ and the example call. Objects live in one list, Engine.Frame runs a
// frame of simulated time; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, the rotation argument is ignored and the copy is left with the
            // original's parent unset.
            GameObject copy = original.Copy();
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys at the end of the frame, this takes effect at once; a
            // destroyed component also stays in its object's component list.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                GameObject.live.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
                go.children.ForEach(Destroy);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.live.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal List<GameObject> children = new List<GameObject>();
        internal bool kept;
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            live.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Unlike Unity, no OnEnable or OnDisable is called.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            // Unity skips inactive objects here by default, but this stub searches them too.
            return GetComponent<T>() ?? children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        // A deep copy, as Instantiate makes one: components, children and their components.
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name + "(Clone)") { activeSelf = activeSelf };
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            components.ForEach(c => copy.Add(c.Clone()));
            children.ForEach(c => c.Copy().transform.parent = copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform = value;
                // A null value throws here, whereas Unity makes the object a root; the old parent
                // also keeps the child in its list.
                value.gameObject.children.Add(gameObject);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });
        }
    }

    /// <summary>
    /// The frame loop: Start before a behaviour's first Update, Update each frame, then coroutines.
    /// </summary>
    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wakeTime;
        }

        private static List<Coroutine> waiting = new List<Coroutine>();

        public static void Frame()
        {
            Time.time += 1f / 60;
            Input.NextFrame();
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null))
            {
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in waiting.ToArray().Where(c => c.wakeTime <= Time.time))
            {
                waiting.Remove(coroutine);
                // A coroutine started in this frame's Start or Update that yields null is resumed
                // again in the same frame, whereas Unity resumes it in the next frame.
                Resume(coroutine);
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.owner != null && coroutine.routine.MoveNext())
            {
                coroutine.wakeTime = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
                waiting.Add(coroutine);
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    /// <summary>
    /// An orthographic camera at the origin: the screen's centre is world (0, 0), and
    /// orthographicSize world units span half the screen height.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Unity returns the camera tagged MainCamera; this stub returns the first active camera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        private float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return new Vector3(p.x * PixelsPerUnit + Screen.width / 2f, p.y * PixelsPerUnit + Screen.height / 2f, p.z);
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    /// <summary>
    /// The example sets the mouse position and whether the button is held; down and up last one frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButton;
        private static bool wasHeld, down, up;

        internal static void NextFrame()
        {
            down = mouseButton && !wasHeld;
            up = !mouseButton && wasHeld;
            wasHeld = mouseButton;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // The button argument is ignored here, while Unity tells buttons 0, 1 and 2 apart.
            return down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // A given seed yields different numbers here than in Unity.
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open URL: " + url);
        }
    }

    /// <summary>
    /// Saved ints, kept as key=value lines in a text file that Save writes; a new path is read afresh.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string file = Path.Combine(AppContext.BaseDirectory, "prefs.txt");
        private static Dictionary<string, int> values;

        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = null;
            }
        }

        private static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Values.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Sprite : Object
    {
        public Rect rect;

        public Sprite(Rect rect)
        {
            this.rect = rect;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        public int positionCount;

        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Destroys every object that DontDestroyOnLoad did not keep, then builds the named scene.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in GameObject.live.Where(go => go.transform.parent == null && !go.kept).ToArray())
            {
                Object.Destroy(go);
            }
            active.name = sceneName;
            // Unlike Unity, which loads the scene in the next frame, the scene is loaded at once,
            // and an unknown name throws.
            builders[sceneName]();
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
        public int sortingOrder;
    }
}
