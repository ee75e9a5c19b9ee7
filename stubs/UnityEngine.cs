// A plain stand-in for the Unity engine: the members that src/, example/ and tests/ call, doing
// Unity's part so the scripts run. No renderer, physics or sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Unlike Unity, the rotation argument is ignored, and the copy keeps the original's name without
/// the "(Clone)" suffix that Unity adds.
/// </summary>
public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, null, position);

    // At the end of this frame, or once t game seconds have passed.
    public static void Destroy(GameObject obj, float t = 0f) { Engine.destroys.Add((obj, Engine.time + t)); }
    public static void DontDestroyOnLoad(GameObject obj) { obj.kept = true; }
    public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
}

public class GameObject : Object
{
    public readonly Transform transform;
    public string tag = "Untagged";
    internal bool activeSelf = true, inScene, kept;
    internal readonly List<Component> components = new();

    // Made while a scene is built, it is in it; made before, it is a prefab.
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        if (Engine.loading) Engine.Enter(this);
    }

    public bool activeInHierarchy => inScene && activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public bool CompareTag(string tag) => this.tag == tag;
    /// <summary>
    /// Only the flag changes here: no OnEnable or OnDisable is sent, whereas Unity sends them.
    /// </summary>
    public void SetActive(bool value) { activeSelf = value; }
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    /// <summary>
    /// The transform is never added to components, so GetComponent&lt;Transform&gt;() gives null in
    /// this stub, while Unity returns the object's transform.
    /// </summary>
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // Awake is sent to any script on an object in the scene, even an inactive one, while Unity
        // waits until the object is first active.
        if (inScene && component is MonoBehaviour b) Engine.Send(b, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) { Engine.Run(this, routine); }
    public static void print(object message) { Console.WriteLine(message); }
}

// A position under its parent; no rotation or scale.
public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    // Where LookAt last turned it.
    public Vector3 forward;

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    // Keeps the world position.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Only a direction is stored; Unity turns the transform's rotation, which this stub does not
    /// have.
    /// </summary>
    public void LookAt(Vector3 target) { forward = target - position; }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public static Camera main => Engine.objects.FirstOrDefault(o => o.CompareTag("MainCamera") && o.activeInHierarchy)?.GetComponent<Camera>();
}

public class Animator : Behaviour
{
    public readonly HashSet<string> triggers = new();
    public void SetTrigger(string name) { triggers.Add(name); }
    public void ResetTrigger(string name) { triggers.Remove(name); }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool isPlaying;
    /// <summary>
    /// isPlaying stays true once set, while in Unity it is read-only and goes back to false when
    /// the clip ends.
    /// </summary>
    public void Play() { isPlaying = true; }
}

public class AudioClip : Object
{
    public AudioClip(string name) { this.name = name; }
}

public class Rigidbody : Component
{
    public Vector3 velocity;
}

// An axis-aligned box of size around its object's position.
public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);

    internal bool Overlaps(Collider other)
    {
        Vector3 gap = transform.position - other.transform.position, room = (size + other.size) * 0.5f;
        return Math.Abs(gap.x) < room.x && Math.Abs(gap.y) < room.y && Math.Abs(gap.z) < room.z;
    }
}

public class HeaderAttribute(string header) : Attribute
{
    public readonly string header = header;
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public static class Random
{
    static readonly System.Random random = new();
    // max is left out.
    public static int Range(int min, int max) => random.Next(min, max);

    public static Vector3 insideUnitSphere => new Vector3(Unit(), Unit(), Unit()) * 0.57f;

    static float Unit() => random.NextSingle() * 2 - 1;
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1f;
}

public enum KeyCode { A, D, LeftArrow, RightArrow, Space }

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
}

// The host's side, for the start and the tests. A scene is code.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new();
    internal static readonly List<(GameObject obj, float due)> destroys = new();
    static readonly Dictionary<string, Action> scenes = new();
    static HashSet<(Collider, Collider)> touching = new();
    internal static HashSet<KeyCode> keys = new();
    static Action clicks;
    internal static bool loading;
    internal static string activeScene, pendingScene;
    // Scaled game time.
    internal static float time;

    // The program's start: registers a scene and loads it.
    public static void Start(string scene, Action build)
    {
        scenes[scene] = build;
        objects.ToList().ForEach(Remove);
        time = 0;
        Time.timeScale = 1f;
        Load(scene);
    }

    // A UI button's click, handled in the next frame after the Updates.
    public static void Click(Action onClick) { clicks += onClick; }

    // One frame of real seconds, with the keys pressed in it.
    public static void Frame(float seconds, params KeyCode[] pressed)
    {
        keys = new HashSet<KeyCode>(pressed);
        Time.deltaTime = seconds * Time.timeScale;
        time += Time.deltaTime;
        foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        // Bodies move by velocity alone, with no gravity or collision response, both of which
        // Unity's Rigidbody applies by default.
        foreach (Rigidbody body in Live<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
        Triggers();
        foreach (MonoBehaviour b in Live<MonoBehaviour>())
            if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
        Action click = clicks;
        clicks = null;
        click?.Invoke();
        var resumed = coroutines.Where(c => c.due <= time).ToList();
        coroutines.RemoveAll(resumed.Contains);
        resumed.ForEach(c => Run(c.owner, c.routine));
        destroys.Where(d => d.due <= time).ToList().ForEach(d => Remove(d.obj));
        destroys.RemoveAll(d => d.due <= time);
        if (pendingScene != null)
        {
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Remove);
            Load(pendingScene);
        }
    }

    static void Load(string scene)
    {
        activeScene = scene;
        pendingScene = null;
        loading = true;
        scenes[scene]();
        loading = false;
    }

    // The components on the scene's active objects.
    internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    internal static void Enter(GameObject o) { o.inScene = true; objects.Add(o); }

    static void Remove(GameObject o)
    {
        o.transform.children.ToList().ForEach(child => Remove(child.gameObject));
        o.transform.parent?.children.Remove(o.transform);
        o.inScene = false;
        objects.Remove(o);
        coroutines.RemoveAll(c => c.owner.gameObject == o);
    }

    // Copies an object, its children and components into the scene.
    internal static GameObject Copy(GameObject original, Transform parent, Vector3 localPosition)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        Enter(copy);
        copy.transform.parent = parent;
        copy.transform.localPosition = localPosition;
        foreach (Component c in original.components)
        {
            // MemberwiseClone is shallow, so reference fields such as an Animator's triggers set
            // are shared between original and copy, unlike Unity, where each instance has its own.
            Component component = c.Clone();
            component.gameObject = copy;
            copy.components.Add(component);
        }
        foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, child.localPosition);
        foreach (MonoBehaviour b in copy.components.OfType<MonoBehaviour>()) Send(b, "Awake");
        return copy;
    }

    // Enter in the frame two boxes start to overlap, then Stay, to both sides.
    static void Triggers()
    {
        List<Collider> all = Live<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Count; i++)
            for (int j = i + 1; j < all.Count; j++)
                if (all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
        foreach (var (a, b) in now)
        {
            string message = touching.Contains((a, b)) || touching.Contains((b, a)) ? "OnTriggerStay" : "OnTriggerEnter";
            // Any overlapping pair is told, with no isTrigger flag or Rigidbody needed and no
            // OnTriggerExit ever sent, unlike Unity.
            a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, b));
            b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, a));
        }
        touching = now;
    }

    // Runs a coroutine up to its next yield.
    internal static void Run(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext()) coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
    }

    // By name, to private methods too.
    internal static void Send(MonoBehaviour target, string message, params object[] args)
    {
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
