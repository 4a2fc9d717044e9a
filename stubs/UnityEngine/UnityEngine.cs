// A stand-in for the Unity engine, not Unity itself: only what Assets/Scripts call, plus a frame step, a mouse click,
// a prefab mark and a level loader for the example and the tests. No renderer and no sound device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;
        internal static List<GameObject> scene = new();
        internal static List<(float time, GameObject obj)> doomed = new();

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Component
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original.gameObject, map).transform;
            foreach (var o in map.Values)
                for (var t = o.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var copy))
                            f.SetValue(o, copy);
            var position = root.position;
            root.SetParent(parent);
            if (worldPositionStays)
                root.position = position;
            return (T)map[original];
        }

        static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
        {
            var c = (GameObject)(map[g] = (GameObject)g.MemberwiseClone());
            scene.Add(c);
            c.components = g.components.Select(x => (Component)(map[x] = (Component)x.MemberwiseClone())).ToList();
            c.transform.children = g.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
            return c;
        }

        public static T Prefab<T>(T root) where T : Component
        {
            scene.Remove(root.gameObject);
            root.transform.children.ForEach(t => Prefab(t));
            return root;
        }

        /// <summary>
        /// Only a GameObject may be passed here, because the cast throws for a component. Unity's
        /// Destroy also accepts a component and removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => doomed.Add((Time.time + t, (GameObject)obj));

        internal static void Kill(GameObject g)
        {
            if (!g)
                return;
            g.destroyed = true;
            scene.Remove(g);
            foreach (var c in g.components)
            {
                c.destroyed = true;
                c.Call("OnDestroy");
            }
            g.transform.children.ForEach(t => Kill(t.gameObject));
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => scene.Where(g => g.Live).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        internal bool kept;
        public bool activeSelf = true;

        public GameObject()
        {
            scene.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        internal bool Live => activeSelf && (!transform.parent || transform.parent.gameObject.Live);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal List<Transform> children = new();
        public Vector3 localPosition, localScale = Vector3.one;

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set
            {
                var d = parent ? value - parent.position : value;
                var s = parent ? parent.localScale : Vector3.one;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(localScale, point);
        public void Translate(Vector3 translation) => position += translation;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 zero => default;
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).Length;
        float Length => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = Distance(current, target);
            return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
        }
    }

    public struct Color
    {
        public float a;
        /// <summary>
        /// Only alpha is kept: r, g and b are dropped, unlike Unity's Color, which stores all four.
        /// </summary>
        public Color(float r, float g, float b, float a) => this.a = a;
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time, deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        // Presses the left button at a screen point for the next frame.
        public static void Click(Vector3 screenPoint) => (mousePosition, down) = (screenPoint, true);
        internal static void Release() => down = false;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720 pixels, and the conversions below ignore rotation and
        /// perspective. Unity takes the pixel size from the display and uses the camera's full
        /// projection.
        /// </summary>
        public float orthographicSize = 5, pixelWidth = 1280, pixelHeight = 720;
        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
        float Unit => 2 * orthographicSize / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - pixelWidth / 2, p.y - pixelHeight / 2, 0) * Unit;
        public Vector3 WorldToScreenPoint(Vector3 p) => (p - transform.position) * (1 / Unit) + new Vector3(pixelWidth / 2, pixelHeight / 2, 0);
    }

    public struct RaycastHit2D
    {
        public PolygonCollider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // The point cast that the scripts make (direction zero).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            point = origin,
            collider = Object.FindObjectsOfType(typeof(PolygonCollider2D)).Cast<PolygonCollider2D>().FirstOrDefault(c => c.enabled && c.Holds(origin)),
        };
    }

    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points;

        internal bool Holds(Vector2 p)
        {
            var w = points.Select(q => (Vector2)transform.TransformPoint(q)).ToArray();
            var inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip, last;
        float end;
        public bool isPlaying => Time.time < end;
        public void Play() => PlayOneShot(clip);
        /// <summary>
        /// No sound is made. A one-shot only records the clip as last and counts the source as
        /// playing for the clip's length.
        /// </summary>
        public void PlayOneShot(AudioClip c) => (last, end) = (c, Time.time + c.length);
        public void Stop() => end = 0;
    }

    public static class Application
    {
        static double clock;

        public static void LoadLevel(int index)
        {
            foreach (var g in Object.scene.Where(g => !g.kept).ToList())
                Object.Kill(g);
            SceneManagement.SceneManager.levelBuilder(index);
        }

        static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>
        /// Each step calls only Start and Update. Unity also calls Awake, OnEnable and LateUpdate,
        /// none of which this stub ever calls.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time = (float)(clock += deltaTime);
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in Behaviours().Where(b => b.started))
                b.Call("Update");
            foreach (var d in Object.doomed.Where(d => d.time <= Time.time).ToList())
            {
                Object.doomed.Remove(d);
                Object.Kill(d.obj);
            }
            Input.Release();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Builds a level as its scene would; the example registers it.
        public static Action<int> levelBuilder;
    }
}
