// Stand-in for the Unity engine: transforms and their maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    /// <summary>
    /// Setting it keeps localPosition, so the world position moves; Unity's parent setter keeps the
    /// world position.
    /// </summary>
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation;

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

    public int childCount => Children().Count;

    public void Translate(Vector3 translation, Space relativeTo) => position += rotation * translation;

    public Transform Find(string n) => Children().Find(t => t.gameObject.name == n);

    public Transform GetChild(int index) => Children()[index];

    public IEnumerator GetEnumerator() => Children().GetEnumerator();

    /// <summary>
    /// Children follow the creation order of all objects, not Unity's sibling order, which puts a
    /// newly parented child last.
    /// </summary>
    List<Transform> Children() => GameObject.all.Where(g => g.transform.parent == this).Select(g => g.transform).ToList();
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition
    {
        // Just localPosition here; Unity measures it from the anchors and pivot.
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
}

public enum Space
{
    Self
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -1 * b;
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(Vector3 a, float d) => d * a;

    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector * Math.Min(1, maxLength / vector.magnitude);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
    }
}

// Turns about Vector3.forward only, the one axis the scripts use.
public struct Quaternion
{
    internal float degrees;

    public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { degrees = angle };

    internal static Quaternion Inverse(Quaternion q) => new Quaternion { degrees = -q.degrees };

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { degrees = a.degrees + b.degrees };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q.degrees * Math.PI / 180;
        return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
    }
}

public static class Mathf
{
    public const float Rad2Deg = (float)(180 / Math.PI);

    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
}
