// Stand-in for the Unity engine: only the members the mod calls, with no scene or rendering.
using System.Reflection;

namespace UnityEngine;

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Mathf
{
    public static float Min(float a, float b) => a < b ? a : b;
}

public class Component
{
    public GameObject gameObject { get; internal set; } = null!;
}

public class Transform : Component { }

public class MonoBehaviour : Component { }

public class GameObject
{
    public GameObject() => transform = new Transform { gameObject = this };

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    /// <summary>Attaches a new T and, as the engine does, runs its Awake.</summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }
}
