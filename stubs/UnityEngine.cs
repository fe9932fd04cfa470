// Stand-in for Unity (UnityEngine).
namespace UnityEngine;

/// <summary>
/// Only a null check, unlike Unity, where a destroyed object also tests false.
/// </summary>
public class Object { public static implicit operator bool(Object o) => o != null; }
public class Component : Object { public GameObject gameObject; }
public class MonoBehaviour : Component { }
public class Rigidbody : Component { public float mass; }

public class GameObject : Object
{
    List<Component> components = [];
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components.Last();
    }
}

//Forces here are vertical: y only
public struct Vector3
{
    public float y;
    public static Vector3 up => new() { y = 1f };
    public static Vector3 operator -(Vector3 a, Vector3 b) => new() { y = a.y - b.y };
    public static Vector3 operator *(float d, Vector3 a) => new() { y = d * a.y };
    public static Vector3 operator *(Vector3 a, float d) => d * a;
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
}
