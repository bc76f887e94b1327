// Stand-in for the Unity engine: the frame loop and small services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

// The host's side, not Unity's: a builder for each scene name, and the frame call.
public static class Engine
{
    public static readonly Dictionary<string, Action> scenes = new();
    internal static List<Coroutine> coroutines = new();
    internal static List<Action> later = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

    internal static void Wake()
    {
        foreach (var b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
        {
            b.awoken = true;
            b.Call("Awake");
        }
    }

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var now = later;
        later = new();
        now.ForEach(a => a());
        foreach (var b in Behaviours().Where(b => !b.started && b.gameObject.activeInHierarchy))
        {
            b.started = true;
            b.Call("Start");
        }
        var colliders = GameObject.all.SelectMany(g => g.components).OfType<Collider2D>().ToList();
        foreach (var a in colliders)
        {
            foreach (var b in colliders.SkipWhile(c => c != a).Skip(1))
            {
                var on = a.Touches(b);
                if (on ? touching.Add((a, b)) : touching.Remove((a, b)))
                {
                    // Any two overlapping colliders get these messages here; Unity sends them only
                    // when one is a trigger and one side has a Rigidbody2D.
                    Send(a, on ? "OnTriggerEnter2D" : "OnTriggerExit2D", b);
                    Send(b, on ? "OnTriggerEnter2D" : "OnTriggerExit2D", a);
                }
            }
        }
        foreach (var b in Behaviours().Where(b => b.started && b.gameObject.activeInHierarchy))
        {
            b.Call("Update");
        }
        foreach (var c in coroutines.ToList().Where(c => c.wake <= Time.time && coroutines.Remove(c)))
        {
            c.Step();
        }
    }

    // As Unity sends a child collider's messages to its rigidbody's object.
    static void Send(Collider2D to, string method, Collider2D other)
    {
        for (var t = to.transform; t != null; t = t.parent)
        {
            t.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(method, other));
        }
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal float wake;

    internal void Step()
    {
        if (routine.MoveNext())
        {
            wake = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            Engine.coroutines.Add(this);
        }
    }
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public static class Time
{
    public static float deltaTime;
    /// <summary>
    /// Public to read in Unity, hidden from scripts here.
    /// </summary>
    internal static float time;
}

// An axis-aligned box.
public class Collider2D : Component
{
    /// <summary>
    /// Unity's Collider2D is abstract and has no size; BoxCollider2D carries it.
    /// </summary>
    public Vector2 size;

    internal bool Touches(Collider2D o)
    {
        var d = transform.position - o.transform.position;
        return gameObject.activeInHierarchy && o.gameObject.activeInHierarchy
            && Math.Abs(d.x) * 2 < size.x + o.size.x && Math.Abs(d.y) * 2 < size.y + o.size.y;
    }
}

public class Animator : Component
{
    public string state;

    public void Play(string stateName) => state = stateName;
}

// A 1280x720 screen centred on the camera.
public class Camera : Component
{
    /// <summary>
    /// Unity takes an enabled camera tagged MainCamera; this takes the first active Camera of any
    /// tag.
    /// </summary>
    public static Camera main => FindObjectOfType<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position - new Vector3(640, 360, 0);
}

public class Canvas : Component
{
    public float scaleFactor = 1;
}

public class SerializeField : Attribute
{
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class PlayerPrefs
{
    internal static Dictionary<string, string> values = new();

    public static string GetString(string key, string defaultValue) => values.GetValueOrDefault(key, defaultValue);

    public static void SetString(string key, string value) => values[key] = value;
}

public static class Random
{
    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
    }
}
