// Stand-in for the Unity engine. Adding a component wakes it (Awake); SendMessage calls a method by
// name on each component, as the engine calls Start and Update.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;

        public static Vector3 zero => new(0f, 0f, 0f);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public class Transform
    {
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class GameObject
    {
        readonly List<Component> components = new();
        public Transform transform { get; } = new();

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName)
        {
            components.ForEach(component => Call(component, methodName));
        }

        static void Call(Component component, string methodName)
        {
            // A method that no component has is skipped silently here; Unity's SendMessage by
            // default logs an error when nothing receives it.
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Rigidbody2D : Component
    {
    }
}
