// Stand-in for the Unity engine, which is not rebuilt here: objects and components.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        foreach (var g in original.Tree().ToList())
        {
            var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            copy.components.Clear();
            map[g] = copy;
            foreach (var c in g.components)
            {
                copy.components.Add((Component)(map[c] = (Component)c.MemberwiseClone()));
            }
        }
        foreach (var k in map.Values.OfType<Component>())
        {
            for (var t = k.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(k) is Object o && map.TryGetValue(o, out var m))
                    {
                        f.SetValue(k, m);
                    }
                }
            }
            if (k is MonoBehaviour b)
            {
                b.awoken = b.started = false;
            }
        }
        var root = (GameObject)map[original];
        root.transform.parent = parent;
        Engine.Wake();
        return root;
    }

    /// <summary>
    /// Unity destroys at the end of the frame and takes components too; this acts at once and
    /// casts, so a component throws.
    /// </summary>
    public static void Destroy(Object obj)
    {
        var tree = ((GameObject)obj).Tree().ToList();
        foreach (var b in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken))
        {
            b.Call("OnDestroy");
        }
        foreach (var g in tree)
        {
            g.destroyed = true;
            GameObject.all.Remove(g);
        }
        Engine.coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
    }

    /// <summary>
    /// Unity also accepts a component here; this one needs a GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static T FindObjectOfType<T>() where T : Object
    {
        return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    internal bool kept, destroyed;
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        components.Add(new Transform { gameObject = this });
    }

    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public GameObject gameObject => this;
    public Transform transform => (Transform)components[0];

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        if (c is Transform t)
        {
            t.parent = transform.parent;
            components[0] = t;
        }
        else
        {
            components.Add(c);
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        var wakes = value && !activeSelf;
        activeSelf = value;
        if (wakes)
        {
            Tree().SelectMany(g => g.components).OfType<Animator>().ToList().ForEach(a => a.state = null);
            Engine.Wake();
        }
        Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
    }

    internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.Cast<Transform>().SelectMany(t => t.gameObject.Tree()));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started, invoking;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        c.Step();
        return c;
    }

    public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        invoking = true;
        StartCoroutine(Repeat(methodName, time, repeatRate));
    }

    /// <summary>
    /// Only clears a flag shared by every repeat on this script: each ends at its next wake, and an
    /// InvokeRepeating before then sets it again and keeps them all going, unlike Unity's
    /// CancelInvoke.
    /// </summary>
    public void CancelInvoke() => invoking = false;

    IEnumerator Repeat(string method, float time, float rate)
    {
        yield return new WaitForSeconds(time);
        while (invoking)
        {
            Call(method);
            yield return new WaitForSeconds(rate);
        }
    }

    internal void Call(string method, params object[] args)
    {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
