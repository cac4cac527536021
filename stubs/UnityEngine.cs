// Stand-in for the UnityEngine API that the game's scripts call. Unity is a whole engine and is not
// rebuilt here: this holds only the members the scripts use, with the behaviour they rely on.
// Frames, scene loads, touches and contacts are driven by UnityStandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static Object Alive(Object o) => o is null || o.destroyed ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o) != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame; a GameObject's children go too.</summary>
        public static void Destroy(Object o) => Host.destroyQueue.Add(o);

        public static Object FindObjectOfType(Type type) =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Host.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy && !Host.loading)
                Host.Enable(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started;

        /// <summary>A disabled behaviour gets no Start, Update or LateUpdate.</summary>
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy)
                    Host.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the method by name after the given scaled seconds.</summary>
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Pending { owner = this, method = methodName, due = Host.time + time, repeat = repeatRate });

        /// <summary>Runs the routine to its first yield now, then on in each frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var pending = new Host.Pending { owner = this, routine = routine };
            if (Host.Step(pending)) Host.coroutines.Add(pending);
        }

        public static void print(object message) => Host.Log(message == null ? "Null" : message.ToString());
    }

    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>World position: the parent's world position plus the local one.</summary>
        public Vector3 position
        {
            // Adds the parent's world position without applying the parent's rotation or scale,
            // unlike Unity, where a rotated or scaled parent also turns and stretches the child's
            // offset.
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        /// <summary>
        /// Built from this transform's own eulerAngles only, so a parent's rotation is ignored,
        /// unlike Unity, whose rotation is in world space.
        /// </summary>
        public Quaternion rotation => Quaternion.Euler(eulerAngles);
        public Transform parent { get => up; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            up?.children.Remove(this);
            up = newParent;
            up?.children.Add(this);
            position = world;
            Host.Changed(gameObject, was);
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Records the state played and the IK goals set; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public float lookAtWeight;
        public Vector3 lookAtPosition;
        public readonly Dictionary<AvatarIKGoal, (float weight, float rotationWeight, Vector3 position, Quaternion rotation)> goals =
            new Dictionary<AvatarIKGoal, (float, float, Vector3, Quaternion)>();

        public void Play(string stateName) => state = stateName;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => goals[goal] = Goal(goal) with { weight = value };
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => goals[goal] = Goal(goal) with { rotationWeight = value };
        public void SetIKPosition(AvatarIKGoal goal, Vector3 value) => goals[goal] = Goal(goal) with { position = value };
        public void SetIKRotation(AvatarIKGoal goal, Quaternion value) => goals[goal] = Goal(goal) with { rotation = value };
        (float weight, float rotationWeight, Vector3 position, Quaternion rotation) Goal(AvatarIKGoal goal) =>
            goals.TryGetValue(goal, out var g) ? g : default;
    }

    /// <summary>Records the clip played.</summary>
    public class Animation : Behaviour
    {
        public string clip;
        public void Play(string animation) => clip = animation;
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    /// <summary>Plain: nothing is played.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera on an active object tagged MainCamera.</summary>
        public static Camera main =>
            Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Treats the argument as a world point and aims from the camera's position toward it,
        /// unlike Unity, which projects a screen pixel through the camera's view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, position - transform.position);
    }

    public static class Physics
    {
        /// <summary>A renderer's hit test is not rebuilt: the ray hits the object the host put under
        /// the pointer, if it is active and its collider enabled.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            var target = Host.pointed;
            var collider = target != null && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
            hit = new RaycastHit { collider = collider != null && collider.enabled ? collider : null };
            return hit.collider != null;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.key == key && key != KeyCode.None;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.pointed != null;
        /// <summary>
        /// Gives the world position of the pointed object, unlike Unity, which gives pixel
        /// coordinates on the screen.
        /// </summary>
        public static Vector3 mousePosition => Host.pointed != null ? Host.pointed.transform.position : default;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time => (float)Host.time;
    }

    /// <summary>Saved values, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        public static int GetInt(string key) => saved.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => saved.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => saved[key] = value;
        public static void SetFloat(string key, float value) => saved[key] = value;
        public static void DeleteAll() => saved.Clear();
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    /// <summary>Quit and OpenURL are recorded and printed: nothing is opened.</summary>
    public static class Application
    {
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        public static void Quit()
        {
            Host.QuitRequested = true;
            Host.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Host.Urls.Add(url);
            Host.Log("Application.OpenURL " + url);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// System.Random.Next throws when min is above max, unlike Unity's Range, which returns a
        /// value instead of throwing.
        /// </summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        /// <summary>
        /// For negative t the % operator keeps the sign, so the result can fall below zero: t =
        /// -0.5 with length 1 gives -0.5 here, where Unity's PingPong wraps it to 0.5.
        /// </summary>
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>Holds the Euler angles it was made from: rotations are not composed here.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color Lerp(Color x, Color y, float t) =>
            new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public sealed class WaitForSecondsRealtime
    {
        public readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, unlike Unity, which adds the named component when a script carrying
        /// this attribute is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Empty, so nothing moves, unlike Unity's agent, which steers its object along the navigation
    /// mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object of the scene is destroyed and the host builds
        /// the named scene.</summary>
        public static void LoadScene(string sceneName) => Host.Request(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1;
        /// <summary>Clamped to 0..1, as Unity's is.</summary>
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
