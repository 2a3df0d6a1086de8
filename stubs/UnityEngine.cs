// Stand-in for the Unity engine (UnityEngine), the scripts' host, which is not on these machines and is
// not rebuilt: only the members that src/, example/ and tests/ call. No physics and no rendering: the
// host (Host, at the end) sets what a physics engine would compute and runs the scripts frame by frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) => o != null;

        // First component of that type on an active object.
        public static Object FindObjectOfType(Type type) =>
            Host.objects.Where(g => g.activeSelf).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        // A copy: a new GameObject of the same name with its own Transform.
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)new GameObject(original.name);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // The stub does not call Awake or OnEnable on the new component, unlike Unity, which
            // calls them at once when a script is added.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        // Calls that method, public or not, on each MonoBehaviour of the object; the value is converted to
        // the method's parameter type. With no receiver it logs an error, as the engine does.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                ParameterInfo[] p = m.GetParameters();
                m.Invoke(script, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType, CultureInfo.InvariantCulture) });
                received = true;
            }
            if (!received) Console.Error.WriteLine($"SendMessage {methodName} has no receiver on {name}");
        }

        /// <summary>
        /// Only the object's own flag is checked, so a child of an inactive parent is still found
        /// here. Unity's Find only finds objects that are active in the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // This object and its children, depth first.
        public T[] GetComponentsInChildren<T>() => Below(transform).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        /// <summary>
        /// This walk includes inactive children, unlike Unity's GetComponentsInChildren, which
        /// skips them by default.
        /// </summary>
        static IEnumerable<Transform> Below(Transform t) => new[] { t }.Concat(t.children.SelectMany(Below));
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    // World values come from the parent chain (no scale).
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Transform GetChild(int index) => children[index];
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // Unit quaternions; Euler applies z, then x, then y, as the engine does.
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(float x, float y, float z) => Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float half = degrees * MathF.PI / 360f;
            float s = MathF.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }

    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// The stub returns a fixed 0.02 in every call. In Unity, deltaTime varies from frame to
        /// frame and is the fixed step only inside FixedUpdate.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Screen
    {
        public static int width { get; internal set; }
    }

    /// <summary>
    /// This enum holds only the keys used here; Unity's KeyCode has many more members.
    /// </summary>
    public enum KeyCode { C, F, V, Mouse0, Mouse1 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    // Kept in memory only.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView, farClipPlane;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
    }

    public class ParticleSystem : Component
    {
        public float startSpeed, emissionRate;
        public Color startColor;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, centerOfMass;
        public float drag, angularDrag;
    }

    public class WheelCollider : Component
    {
        public float steerAngle, motorTorque, brakeTorque, rpm, radius, sprungMass, forceAppPointDistance, suspensionDistance;
        public JointSpring suspensionSpring;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // The stub returns the collider's transform pose unchanged. Unity returns the wheel's
            // pose after suspension travel and spin.
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ExecuteInEditModeAttribute : Attribute { }

    // The host side: the stand-in's own, no Unity API. It does the engine's part for the example and tests.
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        // Forgets every object, input, time and pref.
        public static void Reset()
        {
            objects.Clear();
            started.Clear();
            Input.held.Clear();
            Input.heldBefore.Clear();
            Input.axes.Clear();
            Input.mousePosition = new Vector3();
            PlayerPrefs.ints.Clear();
            Time.time = 0f;
        }

        // One frame with these keys held: Start once on each enabled script not yet started, then
        // FixedUpdate, then Update, on every active object.
        public static void Frame(IEnumerable<KeyCode> keysHeld)
        {
            Time.time += Time.deltaTime;
            Input.heldBefore = Input.held;
            Input.held = new HashSet<KeyCode>(keysHeld);
            foreach (string message in new[] { "Start", "FixedUpdate", "Update" })
            {
                List<MonoBehaviour> scripts = objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>())
                    .Where(s => s.enabled).ToList();
                foreach (MonoBehaviour s in scripts)
                {
                    if (message == "Start" && !started.Add(s)) continue;
                    s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(s, null);
                }
            }
        }

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
        public static void SetScreenWidth(int width) => Screen.width = width;
    }
}

namespace UnityEngine.UI { }
