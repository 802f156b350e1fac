// Stand-in for the Unity engine, which is not rebuilt: the members called and a player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3(float x, float y, float z = 0f)
{
    public float x = x, y = y, z = z;

    public static Vector3 zero => new Vector3(0f, 0f);
    public static Vector3 up => new Vector3(0f, 1f);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static Vector2 right => new Vector2(1f, 0f);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public class Object
{
    public string name;

    public static T Instantiate<T>(T original) where T : Component
    {
        // Unlike Unity, the copy keeps the original's parent and gets no children, and only array
        // fields are deep-copied; lists and references stay shared.
        GameObject copy = new(original.gameObject.name + "(Clone)", original.transform.parent);
        copy.transform.position = original.transform.position;
        // Past the Transform, always first: the copy has its own.
        foreach (Component component in original.gameObject.components.Skip(1))
        {
            Component clone = (Component)component.MemberwiseClone();
            foreach (FieldInfo field in clone.GetType().GetFields(Player.Members))
            {
                if (field.GetValue(clone) is Array array)
                {
                    field.SetValue(clone, array.Clone());
                }
            }
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        return copy.GetComponent<T>();
    }

    /// <summary>
    /// Checks activeSelf only; Unity also skips objects under an inactive parent.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => Player.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool started;

    public GameObject(string name, Transform parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent;
        Player.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    /// <summary>
    /// Unity also sends OnDisable, and sends OnEnable even before the first frame; this sends only
    /// OnEnable, and only once the object has started.
    /// </summary>
    public void SetActive(bool value)
    {
        bool enabling = value && !activeSelf && started;
        activeSelf = value;
        if (enabling)
        {
            Player.Send(this, "OnEnable");
        }
    }

    /// <summary>
    /// Unity runs Awake and OnEnable here at once; this stub waits for the next Frame, and a
    /// component added to an already started object never gets OnEnable or Start.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    /// <summary>
    /// A plain field: moving a parent does not move its children, unlike Unity.
    /// </summary>
    public Vector3 position;
    public Transform parent;

    public void SetParent(Transform parent) => this.parent = parent;

    // Turning is rendering's, which is not rebuilt.
    public void LookAt(Transform target, Vector3 worldUp)
    {
    }
}

public class MonoBehaviour : Component
{
    // Runs to the first yield at once; the player loop resumes it when due.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Player.coroutines.Add(routine);
        }
    }
}

public class WaitForSeconds(float seconds)
{
    internal readonly float due = Time.time + seconds;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;

    public Vector3 position
    {
        get => transform.position;
        set => transform.position = value;
    }

    public void MovePosition(Vector3 position) => this.position = position;
}

public class Rigidbody2D : Component
{
    public bool simulated = true;
    public Vector2 velocity;
}

public class Collider : Component
{
    public bool enabled = true;
}

public class Renderer : Component
{
    public Material sharedMaterial;
}

public class Material : Object;

public class CharacterJoint : Component
{
    public Rigidbody connectedBody;
}

public enum KeyCode
{
    Escape,
    LeftArrow,
    RightArrow,
    Space
}

public static class Input
{
    internal static KeyCode[] held = { }, heldBefore = { };

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
}

public static class Time
{
    public static float deltaTime => 0.02f;
    public static float time { get; internal set; }
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// Unity includes max in the float range; NextDouble here never reaches it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Screen
{
    public static int width, height;
    public static bool fullScreen;

    public static void SetResolution(int width, int height, bool fullScreen) => (Screen.width, Screen.height, Screen.fullScreen) = (width, height, fullScreen);
}

public static class Cursor
{
    public static bool visible = true;
}

public static class Application
{
    public static void Quit() => Player.stopped = true;
}

public class HeaderAttribute(string header) : Attribute;

public class SerializeField : Attribute;

public static class Player
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<IEnumerator> coroutines = new();
    public static bool stopped;

    public static void Reset()
    {
        objects.Clear();
        coroutines.Clear();
        (Time.time, Input.held, stopped) = (0f, new KeyCode[0], false);
    }

    public static void Frame(params KeyCode[] held)
    {
        (Input.heldBefore, Input.held) = (Input.held, held);
        Time.time += Time.deltaTime;
        List<GameObject> fresh = objects.FindAll(o => o.activeSelf && !o.started);
        fresh.ForEach(o => o.started = true);
        fresh.ForEach(o => Send(o, "OnEnable"));
        fresh.ForEach(o => Send(o, "Start"));
        objects.FindAll(o => o.activeSelf).ForEach(o => Send(o, "Update"));
        foreach (IEnumerator routine in coroutines.ToList())
        {
            if (!(routine.Current is WaitForSeconds wait && wait.due > Time.time) && !routine.MoveNext())
            {
                coroutines.Remove(routine);
            }
        }
        // Unity runs FixedUpdate before Update and applies gravity; here it follows Update and
        // coroutines, and bodies keep their velocity.
        objects.FindAll(o => o.activeSelf).ForEach(o => Send(o, "FixedUpdate"));
        foreach (GameObject o in objects.Where(o => o.activeSelf))
        {
            if (o.GetComponent<Rigidbody>() is Rigidbody body && !body.isKinematic)
            {
                body.position += body.velocity * Time.deltaTime;
            }
            if (o.GetComponent<Rigidbody2D>() is Rigidbody2D body2D && body2D.simulated)
            {
                o.transform.position += body2D.velocity * Time.deltaTime;
            }
        }
    }

    internal static void Send(GameObject gameObject, string message)
    {
        foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            script.GetType().GetMethod(message, Members)?.Invoke(script, null);
        }
    }
}
