// Stand-in for the Unity engine (UnityEngine), a host this machine lacks: only the members that the
// game's scripts call, plus EngineHost, through which the host (example/, tests/) steps frames and
// makes prefabs. Nothing is rendered and no physics is simulated: components keep the values set on
// them, and Linecast and Raycast test boxes sized by each collider's localScale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal virtual bool Dead => destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original) => EngineHost.Copy(original, null, original.name + "(Clone)");

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => EngineHost.destroys.Add((obj, EngineHost.time + t));

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true, kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake waits here for the next frame or scene load, unlike Unity, which calls Awake
        /// during AddComponent and Instantiate on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>The oldest live object in the scene with this tag; prefabs are left out.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(o => o.inScene && o.tag == tag);

        /// <summary>
        /// A message that no component has is ignored silently, unlike Unity, whose default
        /// SendMessage logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
                EngineHost.Call(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal Component Clone()
        {
            // A shallow copy: fields keep what the original holds, so lists, dictionaries and
            // references into the original's hierarchy are shared with it, unlike Unity's
            // Instantiate, which gives the copy its own serialized values and points references
            // inside the copied hierarchy at the copies.
            Component copy = (Component)MemberwiseClone();
            if (copy is Behaviour behaviour)
                behaviour.awoken = behaviour.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => EngineHost.Resume(new EngineHost.Routine { owner = this, steps = routine });
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // The parent's scale plays no part here, unlike Unity, where a child's world position
            // is scaled by its parents' scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 eulerAngles => rotation.eulerAngles;
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public static Vector3 down => new Vector3(0, -1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector * (maxLength / vector.magnitude) : vector;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Turns z degrees about z, then x about x, then y about y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) => About(0, 1, 0, y) * About(1, 0, 0, x) * About(0, 0, 1, z);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        static Quaternion About(float ax, float ay, float az, float degrees)
        {
            float sin = (float)Math.Sin(degrees * Math.PI / 360), cos = (float)Math.Cos(degrees * Math.PI / 360);
            return new Quaternion(ax * sin, ay * sin, az * sin, cos);
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }

        public Vector3 eulerAngles => new Vector3(
            Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
            Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so each run draws the same numbers, unlike Unity, which seeds differently
        /// at each start.
        /// </summary>
        internal static System.Random generator = new System.Random(0);

        /// <summary>The int form leaves the upper bound out.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// Never returns max, unlike Unity's float Range, which includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s and runs FixedUpdate once, unlike Unity, where
        /// deltaTime varies and FixedUpdate runs zero or more times per frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets the pointer, the touches and the key pressed in this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static KeyCode keyDown;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public enum SystemLanguage { English, Portuguese, Turkish }

    /// <summary>The host sets these values; OpenURL prints the address.</summary>
    public static class Application
    {
        public static bool isEditor, isPlaying = true;
        public static string version = "1.0";
        public static int targetFrameRate;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static void OpenURL(string url) => Console.WriteLine("Opened " + url);
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out int value) ? value : defaultValue;
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        /// <summary>
        /// Does nothing, and the prefs live only in memory, unlike Unity, where Save writes them to
        /// disk.
        /// </summary>
        public static void Save() { }
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Transform transform;
    }

    /// <summary>Each enabled collider on the mask's layers is a box at its object's world position,
    /// sized by its localScale. A ray that starts inside a box does not hit it.</summary>
    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Raycast(start, end - start, out _, (end - start).magnitude, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction * (1 / direction.magnitude);
            float[] from = { origin.x, origin.y, origin.z }, along = { direction.x, direction.y, direction.z };
            foreach (Collider collider in EngineHost.Live<Collider>())
            {
                if (!collider.enabled || (layerMask & 1 << collider.gameObject.layer) == 0)
                    continue;
                // The box is axis-aligned whatever the object's rotation or collider type, and
                // uses localScale rather than the world scale, unlike Unity's colliders.
                Vector3 centre = collider.transform.position, size = collider.transform.localScale;
                float[] low = { centre.x - size.x / 2, centre.y - size.y / 2, centre.z - size.z / 2 };
                float[] high = { centre.x + size.x / 2, centre.y + size.y / 2, centre.z + size.z / 2 };
                float enter = 0, exit = maxDistance;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (along[i] == 0)
                    {
                        if (from[i] < low[i] || from[i] > high[i])
                            exit = -1;
                        continue;
                    }
                    float near = (low[i] - from[i]) / along[i], far = (high[i] - from[i]) / along[i];
                    if (near > far)
                        (near, far) = (far, near);
                    if (near > enter)
                        (enter, axis) = (near, i);
                    exit = Math.Min(exit, far);
                }
                if (axis < 0 || enter > exit)
                    continue;
                float[] normal = new float[3];
                normal[axis] = -Math.Sign(along[axis]);
                hitInfo = new RaycastHit { point = origin + direction * enter, normal = new Vector3(normal[0], normal[1], normal[2]), transform = collider.transform };
                maxDistance = enter;
            }
            return hitInfo.transform != null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic;

        /// <summary>A force over one fixed step.</summary>
        public void AddForce(Vector3 force)
        {
            // The velocity changes at once and is only stored: nothing here moves the body or
            // applies gravity, unlike Unity, where the physics step applies the force and moves
            // the body.
            if (!isKinematic)
                velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic)
                angularVelocity = angularVelocity + torque * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class CapsuleCollider : Collider
    {
        public float radius;
    }

    public class Collision { }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string trigger, state;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => trigger = name;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip, lastPlayed;
        public float pitch = 1f;
        public void Play() => lastPlayed = clip;
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object { }

    public class ScriptableObject : Object { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class TextAreaAttribute : Attribute { }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    /// <summary>
    /// The engine's loop, which the host steps. A frame of 0.02 s: Awake for each new behaviour,
    /// then Start for each not yet started, FixedUpdate, Update, coroutines, due Destroys, then a
    /// pending scene load.
    /// </summary>
    public static class EngineHost
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wake;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static float time;
        static int frame;

        /// <summary>Empties the scene and the prefs, and puts time, input, application values and
        /// the random numbers back to their start.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
                Kill(gameObject);
            destroys.Clear();
            routines.Clear();
            PlayerPrefs.DeleteAll();
            (time, frame, Random.generator, SceneManager.pending) = (0, 0, new System.Random(0), null);
            (Input.touches, Input.keyDown, Application.isEditor, Application.isPlaying) = (new Touch[0], KeyCode.None, false, true);
            Application.systemLanguage = SystemLanguage.English;
        }

        /// <summary>Takes an object and its children out of the scene, as a prefab to instantiate.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.inScene = false;
            foreach (Transform child in gameObject.transform.children)
                Prefab(child.gameObject);
            return gameObject;
        }

        public static IEnumerable<T> Live<T>() => objects.Where(o => o.inScene).SelectMany(o => o.components.OfType<T>()).ToArray();

        public static void Frames(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            Awaken();
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour behaviour in Live<Behaviour>().Where(b => b.started && b.enabled && !b.Dead))
                    Call(behaviour, message);
            foreach (Routine routine in routines.ToArray())
                if (routine.owner.Dead)
                    routines.Remove(routine);
                else if (frame > routine.frame && time >= routine.wake - 1e-4f)
                    Resume(routine);
            time += Time.deltaTime;
            DestroyDue();
            if (SceneManager.pending is int index)
                Load(index);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (Behaviour behaviour in Live<Behaviour>())
                Call(behaviour, "OnApplicationQuit");
        }

        static void Awaken()
        {
            for (List<Behaviour> fresh; (fresh = Live<Behaviour>().Where(b => !b.started).ToList()).Count > 0;)
            {
                Awake(fresh);
                foreach (Behaviour behaviour in fresh.Where(b => !b.Dead))
                {
                    behaviour.started = true;
                    if (behaviour.enabled)
                        Call(behaviour, "Start");
                }
            }
        }

        static void Awake(IEnumerable<Behaviour> behaviours)
        {
            foreach (Behaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>Every object not kept by DontDestroyOnLoad goes, the scene's builder runs, Awake
        /// runs for the new behaviours and OnLevelWasLoaded goes to every live behaviour.</summary>
        static void Load(int index)
        {
            SceneManager.pending = null;
            foreach (GameObject gameObject in objects.Where(o => o.inScene && !Root(o).kept).ToArray())
                Kill(gameObject);
            SceneManager.active = index;
            SceneManager.Builder(index);
            Awake(Live<Behaviour>());
            foreach (Behaviour behaviour in Live<Behaviour>())
                Call(behaviour, "OnLevelWasLoaded", index);
            DestroyDue();
        }

        static GameObject Root(GameObject gameObject) => gameObject.transform.parent == null ? gameObject : Root(gameObject.transform.parent.gameObject);

        static void DestroyDue()
        {
            foreach (var due in destroys.Where(d => d.at <= time + 1e-4f).ToArray())
            {
                destroys.Remove(due);
                Kill(due.target);
            }
        }

        static void Kill(Object target)
        {
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                    Kill(child.gameObject);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
                component.gameObject.components.Remove(component);
            target.destroyed = true;
        }

        internal static GameObject Copy(GameObject original, Transform parent, string name)
        {
            GameObject copy = new GameObject(name) { tag = original.tag, layer = original.layer };
            Transform from = original.transform, to = copy.transform;
            (to.parentTransform, to.localPosition, to.localRotation, to.localScale) = (parent, from.localPosition, from.localRotation, from.localScale);
            parent?.children.Add(to);
            foreach (Component component in original.components.Skip(1))
                copy.Attach(component.Clone());
            foreach (Transform child in from.children)
                Copy(child.gameObject, to, child.name);
            return copy;
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.wake = time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            if (!routines.Contains(routine))
                routines.Add(routine);
        }

        /// <summary>Calls a message by name, private or public, as Unity finds it.</summary>
        internal static bool Call(Component component, string methodName, object value = null)
        {
            (Type, string) key = (component.GetType(), methodName);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An exception thrown by a message escapes and stops the rest of the frame, unlike
            // Unity, which logs it and goes on with the other scripts.
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            return method != null;
        }
    }
}
