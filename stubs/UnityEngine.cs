// Stands in for Unity's UnityEngine: a frame loop driven by the host, plain box physics and PlayerPrefs in a file. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 up => new(0, 1);
    public static Vector2 left => new(-1, 0);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0);
    public static Vector3 left => new(-1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Quaternion { }

public class Object
{
    public string name;

    /// <summary>
    /// Components are shallow copies that share reference fields with the original, child objects
    /// are not copied, and only Awake is sent. Unity instead clones the whole hierarchy, gives each
    /// copy its own field values and also calls OnEnable.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        g.components.AddRange(original.components.Skip(1).Select(c => (Component)c.MemberwiseClone()));
        g.components.ForEach(c => c.gameObject = g);
        g.transform.position = position;
        g.transform.rotation = rotation;
        Engine.Send(g, "Awake");
        return g;
    }

    /// <summary>
    /// Only GameObjects can be passed here: a component fails the cast with an
    /// InvalidCastException, unlike Unity, whose Destroy also removes single components.
    /// </summary>
    public static void Destroy(Object obj) => Engine.dead.Add((GameObject)obj);
}

public class GameObject : Object
{
    public string tag = "";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this });
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Only the flag changes, unlike Unity, which also calls OnEnable or OnDisable on the object's
    /// scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    /// <summary>
    /// Inactive objects can be returned here and an unknown tag gives null, unlike Unity, which
    /// returns only active objects and throws for an undefined tag.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position, localScale = new(1, 1, 1);
    public Quaternion rotation;
    public Transform parent;
}

public class RectTransform : Transform { public Vector2 anchoredPosition; }

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
}

public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

public class ContextMenuAttribute : Attribute { public ContextMenuAttribute(string name) { } }

// The player loop, 1/60 s a frame, driven by the host.
public static class Engine
{
    internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float wait; }
    public static List<GameObject> objects = new();
    internal static List<GameObject> dead = new();
    static List<Routine> routines = new();
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();

    static IEnumerable<GameObject> Active() => objects.ToList().Where(g => g.activeInHierarchy);
    static IEnumerable<MonoBehaviour> Enabled(GameObject g) => g.GetComponents<MonoBehaviour>().Where(b => b.enabled);
    static IEnumerable<MonoBehaviour> Behaviours() => Active().SelectMany(Enabled).ToList();
    static void Call(MonoBehaviour b, string method, params object[] args) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

    internal static void Send(GameObject g, string method, params object[] args)
    {
        foreach (var b in Enabled(g)) Call(b, method, args);
    }

    internal static void Step(Routine r)
    {
        if (!routines.Contains(r)) routines.Add(r);
        if (!r.body.MoveNext()) routines.Remove(r);
        else r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Frame();
    }

    public static void Frame()
    {
        Time.deltaTime = Time.timeScale / 60f;
        (Input.down, Input.pressed) = (Input.pressed, new());
        Start();
        Physics();
        foreach (var b in Behaviours().Where(b => b.started)) Call(b, "Update");
        foreach (var r in routines.ToList())
            if ((r.wait -= Time.deltaTime) < 1e-4f) Step(r);
        objects.RemoveAll(dead.Contains);
        routines.RemoveAll(r => dead.Contains(r.owner.gameObject));
        dead.Clear();
        if (SceneManager.next == null) return;
        objects.Clear();
        routines.Clear();
        touching.Clear();
        SceneManager.scenes[SceneManager.current = SceneManager.next]();
        SceneManager.next = null;
        foreach (var b in Behaviours()) Call(b, "Awake");
        Start();
    }

    // As in Unity, also before a loaded scene is first shown.
    static void Start()
    {
        foreach (var b in Behaviours().Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
    }

    static void Physics()
    {
        foreach (var rb in Active().Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null && !rb.asleep))
        {
            rb.v.y -= 9.81f * rb.gravityScale * Time.deltaTime;
            rb.transform.position += (Vector3)(rb.v * Time.deltaTime);
        }
        var boxes = Active().SelectMany(g => g.GetComponents<BoxCollider2D>()).ToList();
        // Overlapping boxes only raise enter messages and are never pushed apart, unlike Unity's
        // 2D physics, which also stops solid bodies from passing through each other.
        var now = boxes.SelectMany((a, i) => boxes.Skip(i + 1).Where(b => a.gameObject != b.gameObject
            && (a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>()) != null && Overlap(a, b)).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(touching)) { Hit(a, b); Hit(b, a); }
        touching = now;
    }

    static void Hit(BoxCollider2D self, BoxCollider2D other)
    {
        if (self.isTrigger || other.isTrigger) Send(self.gameObject, "OnTriggerEnter2D", other);
        else Send(self.gameObject, "OnCollisionEnter2D", new Collision2D());
    }

    static bool Overlap(BoxCollider2D a, BoxCollider2D b)
    {
        Vector2 p = (Vector2)a.transform.position + a.offset, q = (Vector2)b.transform.position + b.offset;
        return Math.Abs(p.x - q.x) < (a.size.x + b.size.x) / 2 && Math.Abs(p.y - q.y) < (a.size.y + b.size.y) / 2;
    }
}

public static class Time { public static float deltaTime, timeScale = 1; }

public enum KeyCode { Space, Escape }

public static class Input
{
    internal static HashSet<KeyCode> pressed = new(), down = new();
    public static void Press(KeyCode key) => pressed.Add(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() { PlayerPrefs.Save(); quitting?.Invoke(); }
}

public static class PlayerPrefs
{
    static string file = "PlayerPrefs.txt";
    static Dictionary<string, string> values;
    public static string path { get => file; set { file = value; values = null; } }
    static Dictionary<string, string> Values => values ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new();
    public static int GetInt(string key) => int.Parse(Values.GetValueOrDefault(key, "0"));
    public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static void SetInt(string key, int value) => Values[key] = value.ToString();
    public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
    public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
}

public class Rigidbody2D : Component
{
    internal Vector2 v;
    internal bool asleep;
    public float gravityScale = 1;
    public Vector2 velocity { get => v; set { v = value; asleep = false; } }
    public void AddForce(Vector2 force) => velocity = v + force * Time.deltaTime;
    public void Sleep() { v = new(0, 0); asleep = true; }
}

public class Collider2D : Behaviour { public bool isTrigger; public Vector2 offset; }

public class BoxCollider2D : Collider2D { public Vector2 size; }

public class Collision2D { }

public class Animator : Behaviour
{
    public Dictionary<string, bool> flags = new();
    public void SetBool(string name, bool value) => flags[name] = value;
    public bool GetBool(string name) => flags.GetValueOrDefault(name);
}

public class AudioClip : Object { }

// The speaker: prints what it plays.
public class AudioSource : Behaviour
{
    public float volume = 1;
    void Say(string what) => Console.WriteLine("~ " + gameObject.name + " " + what);
    public void PlayOneShot(AudioClip clip) => Say($"plays {clip.name} at volume {volume:0.00}");
    public void Stop() => Say("sound stops");
    public void Pause() => Say("sound pauses");
    public void UnPause() => Say("sound resumes");
}
