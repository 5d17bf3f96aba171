// Stand-in for the Unity engine, which no registry serves: only the members that the scripts, the
// start and the tests call. It draws nothing; Player plays the host's part, one frame per call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies a GameObject with its children and components. Fields that point at objects inside
        // the original point at their copies. The copy keeps the original's active state and has no
        // parent.
        public static T Instantiate<T>(T original) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: any other original reaches Copy as null and
            // throws, while Unity copies a component's whole object and returns the copied
            // component.
            GameObject copy = Copy(original as GameObject, copies);
            foreach (Object component in copies.Values)
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.ContainsKey(value))
                        {
                            field.SetValue(component, copies[value]);
                        }
                    }
                }
            }
            if (copy.activeSelf)
            {
                copy.Enable();
            }
            return copies[original] as T;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name, while Unity appends "(Clone)".
            var copy = new GameObject(original.name);
            copy.activeSelf = original.activeSelf;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.sizeDelta = original.transform.sizeDelta;
            foreach (Component component in original.components.GetRange(1, original.components.Count - 1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object here is a UI object, so its transform is a RectTransform.
            components.Add(new RectTransform { gameObject = this });
            Player.objects.Add(this);
        }

        public RectTransform transform => (RectTransform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            // Deactivating calls nothing here, while Unity calls OnDisable on the object's enabled
            // scripts.
            activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Enable();
            }
        }

        // Calls OnEnable on this object and its active children, as Unity does on activation.
        internal void Enable()
        {
            // Awake is never called, here or in AddComponent, while Unity calls it once before a
            // script's first OnEnable.
            foreach (Component component in components.ToArray())
            {
                Player.Call(component, "OnEnable");
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Enable();
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
            {
                Player.Call(component, "OnEnable");
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public RectTransform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Each coroutine resumes once per frame whatever it yields, and it keeps running after its
        /// object is deactivated; Unity honours waits such as WaitForSeconds and stops an object's
        /// coroutines when the object is deactivated.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Player.coroutines.Add(routine);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // The local position is kept, while Unity's parent setter keeps the world position
                // instead.
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        /// <summary>
        /// Only direct children match, while Unity's Find also follows paths such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.gameObject.name == name);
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
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => $"(x:{x:0.##}, y:{y:0.##}, width:{width:0.##}, height:{height:0.##})";
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float f) => Math.Abs(f);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        // The upper bound is excluded; with max not above min the result is min.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        // Set by the host for one frame.
        public static bool buttonDown, buttonUp;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only button 0 ever reports, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
    }

    public class Camera : Component
    {
        public static Camera main;
    }

    public static class RectTransformUtility
    {
        // The screen is the root's space: the point less the rectangle's position summed up its parents.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
        {
            // Camera, scale, rotation and pivot are ignored and the result is always true, while
            // Unity projects through the camera and can return false.
            for (Transform t = rect; t != null; t = t.parent)
            {
                screenPoint.x -= t.localPosition.x;
                screenPoint.y -= t.localPosition.y;
            }
            localPoint = screenPoint;
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object
    {
    }

    public static class Resources
    {
        // Loads from the folder Resources next to the program; the path leaves off the extension.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            string[] found = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(file) + ".*") : new string[0];
            if (found.Length == 0)
            {
                return null;
            }
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(found[0]) } : new Texture();
            asset.name = Path.GetFileName(file);
            return asset as T;
        }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs()
        {
            if (prefs == null)
            {
                prefs = new Dictionary<string, int>();
                foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                {
                    string[] pair = line.Split('=');
                    prefs[pair[0]] = int.Parse(pair[1]);
                }
            }
            return prefs;
        }

        public static int GetInt(string key, int defaultValue) => Prefs().TryGetValue(key, out int value) ? value : defaultValue;
        /// <summary>
        /// Values reach the file only through Save or DeleteAll, while Unity also writes them when
        /// the player quits normally.
        /// </summary>
        public static void SetInt(string key, int value) => Prefs()[key] = value;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Prefs())
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(file, lines);
        }

        public static void DeleteAll()
        {
            Prefs().Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quit;

        public static void Quit()
        {
            // Only a flag is set and the caller carries on, while Unity's Quit ends the player.
            Console.WriteLine("Application.Quit");
            quit = true;
        }

        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
    }

    // The host's part: the scene's objects, its running coroutines, and one frame per call.
    public static class Player
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        // Drops the loaded scene, so none of its objects gets frames again.
        public static void Unload()
        {
            objects.Clear();
            coroutines.Clear();
        }

        // Start once before the first Update, Update for every active script, then one step of
        // each coroutine. Mouse presses and releases last this one frame.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components.ToArray())
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (IEnumerator routine in coroutines.ToArray())
            {
                if (!routine.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
            Input.buttonDown = false;
            Input.buttonUp = false;
        }

        // The scripts' event methods are private, so they are found by name, as Unity does.
        internal static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class RawImage : Component
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public RectTransform rectTransform => transform;
    }
}
