// Stand-in for the Unity engine (UnityEngine.dll): a scene of objects and components, frames and
// magic methods called by name, logging, input and player settings; no rendering. Scenes and
// prefabs are not written: Resources.Load gives a blank placeholder whose children and components
// come into being when first looked up. Engine is the host's side: its input, for the player and
// for tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool HasQuit { get; internal set; }

        public static void Reset()
        {
            GameObject.Roots.Clear();
            PlayerPrefs.Values.Clear();
            Application.Callbacks = null;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            HasQuit = false;
        }

        public static void Frame()
        {
            Broadcast("Update");
        }

        public static void Focus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void Escape()
        {
            Input.EscapeDown = true;
            Frame();
            Input.EscapeDown = false;
        }

        public static void Click(string path)
        {
            var obj = GameObject.Find(path);
            if (obj == null || !obj.activeInHierarchy)
            {
                Console.WriteLine("Nothing to click at " + path);
                return;
            }
            var collider = (Collider)obj.Components.Find(c => c is Collider);
            if (collider == null || collider.enabled)
                obj.SendMessage("OnClick");
        }

        public static string ScreenText()
        {
            var text = new StringBuilder();
            Describe(GameObject.Find("UI Root"), "", text);
            return text.ToString();
        }

        private static void Describe(GameObject obj, string indent, StringBuilder text)
        {
            if (obj == null || !obj.activeSelf)
                return;
            var label = (UILabel)obj.Components.Find(c => c is UILabel);
            text.Append(indent).Append(obj.name).AppendLine(label == null ? "" : ": " + label.text);
            foreach (var child in obj.transform.Children)
                Describe(child.gameObject, indent + "  ", text);
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (var root in GameObject.Roots.ToArray())
                Broadcast(root, method, args);
        }

        private static void Broadcast(GameObject obj, string method, object[] args)
        {
            if (!obj.activeSelf)
                return;
            foreach (var component in obj.Components.ToArray())
            {
                var behaviour = component as Behaviour;
                if (behaviour != null && behaviour.enabled)
                    Invoke(behaviour, method, args);
            }
            foreach (var child in obj.transform.Children.ToArray())
                Broadcast(child.gameObject, method, args);
        }

        internal static void Invoke(object target, string method, object[] args)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                return;
            try
            {
                info.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            // Unity copies the original's components and children. This stub makes a new, empty
            // root object that copies only the name and the placeholder flag.
            return new GameObject(original.name, ((GameObject)original).Placeholder, true);
        }

        /// <summary>
        /// Unity destroys the object at the end of the current frame. This stub only detaches it at
        /// once, so it stops getting broadcasts immediately.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).transform.Detach();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal readonly bool Placeholder;
        private bool _active = true;

        public GameObject(string name)
            : this(name, false, true)
        {
        }

        internal GameObject(string name, bool placeholder, bool inScene)
        {
            this.name = name;
            Placeholder = placeholder;
            AddComponent<Transform>();
            if (inScene)
                Roots.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable message is sent when the flag changes.
        /// </summary>
        public void SetActive(bool value)
        {
            _active = value;
        }

        /// <summary>
        /// Unity's GameObject.Find returns only active objects and searches the whole scene for a
        /// plain name. This stub matches the first segment against root objects only and returns
        /// inactive objects too.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Split(new[] { '/' }, 2);
            var root = Roots.Find(o => o.name == names[0]);
            if (root == null || names.Length == 1)
                return root;
            var child = root.transform.Find(names[1], false);
            return child == null ? null : child.gameObject;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            var found = Components.Find(type.IsInstanceOfType);
            // Where Unity returns null for a missing component, this stub adds one to a
            // placeholder object.
            return found != null || !Placeholder || type.IsAbstract ? found : AddComponent(type);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            // Unity runs Awake only once the object is active. Here it runs at once, even on an
            // inactive object.
            Engine.Invoke(component, "Awake", null);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in Components.ToArray())
                Engine.Invoke(component, methodName, new[] { value });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Detach();
                _parent = value;
                if (value == null)
                    GameObject.Roots.Add(gameObject);
                else
                    value.Children.Add(this);
            }
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        /// <summary>
        /// Where Unity's Transform.Find returns null for a missing child, this stub creates the
        /// child under a placeholder.
        /// </summary>
        public Transform Find(string path)
        {
            return Find(path, true);
        }

        internal Transform Find(string path, bool createInPlaceholder)
        {
            var result = this;
            foreach (var name in path.Split('/'))
            {
                var child = result.Children.Find(c => c.gameObject.name == name);
                if (child == null)
                {
                    if (!createInPlaceholder || !result.gameObject.Placeholder)
                        return null;
                    child = new GameObject(name, true, false).transform;
                    child.parent = result;
                }
                result = child;
            }
            return result;
        }

        internal void Detach()
        {
            if (_parent != null)
                _parent.Children.Remove(this);
            else
                GameObject.Roots.Remove(gameObject);
            _parent = null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;
        public Vector3 center;
    }

    public class Animation : Behaviour
    {
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Unity allocates a texture of the given size; this stub ignores both arguments.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Unity returns null for a path with no resource. This stub always returns a new
            // placeholder named after the path's last segment.
            return new GameObject(path.Substring(path.LastIndexOf('/') + 1), true, false);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color gray
        {
            get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }
    }

    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Unity reports true only in the editor and development builds; this stub always does.
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message.ToString(), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message.ToString(), "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        private static void Write(LogType type, string message, string stackTrace)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            var callbacks = Application.Callbacks;
            if (callbacks != null)
                callbacks(message, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback Callbacks;

        public static void RegisterLogCallbackThreaded(LogCallback handler)
        {
            Callbacks += handler;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            if (Engine.HasQuit)
                return;
            Console.WriteLine("Application.Quit");
            Engine.HasQuit = true;
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static bool EscapeDown;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && EscapeDown;
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string _name;

        public AndroidJavaObject(string name)
        {
            _name = name;
        }

        public void Call(string method, params object[] args)
        {
            Debug.Log(string.Format("{0}.{1}({2})", _name, method, string.Join(", ", args)));
        }

        public T Call<T>(string method, params object[] args)
        {
            Call(method, args);
            return (T)(object)new AndroidJavaObject(_name + "." + method + "()");
        }

        public T GetStatic<T>(string field)
        {
            return (T)(object)new AndroidJavaObject(_name + "." + field);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
