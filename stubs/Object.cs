// Stand-in for Unity's UnityEngine.Object, which can't be had here: Unity's null check,
// Instantiate with Unity's copy of serialized fields, and Destroy.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Base of every engine object. A destroyed object compares equal to null and converts to false.
/// </summary>
public class Object
{
    internal bool _destroyed;

    public string name { get; set; }

    public static bool operator ==(Object a, Object b)
    {
        return ReferenceEquals(a, b) || !IsAlive(a) && !IsAlive(b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public static implicit operator bool(Object o)
    {
        return IsAlive(o);
    }

    private static bool IsAlive(Object o)
    {
        return o is not null && !o._destroyed;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = Clone(original, null);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.Wake();
        return clone;
    }

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        GameObject clone = Clone(original, parent);
        clone.Wake();
        return clone;
    }

    private static GameObject Clone(GameObject original, Transform parent)
    {
        GameObject clone = new GameObject(original.name + "(Clone)");
        clone.SetActive(false);
        clone.transform.parent = parent;
        clone.transform.localPosition = original.transform.localPosition;
        clone.transform.localRotation = original.transform.localRotation;
        clone.transform.localScale = original.transform.localScale;
        foreach (Component component in original._components.Skip(1))
        {
            CopySerialized(component, clone.AddComponent(component.GetType()));
        }
        foreach (Transform child in original.transform._children.ToList())
        {
            Clone(child.gameObject, clone.transform);
        }
        clone._activeSelf = original.activeSelf;
        return clone;
    }

    /// <summary>
    /// Unlike Unity, which delays destruction until after the current Update loop, this stub
    /// destroys at once, so the object reads as null right after the call.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform._children.ToList())
            {
                Destroy(child.gameObject);
            }
            foreach (Component component in gameObject._components)
            {
                component._destroyed = true;
                if (component is MonoBehaviour behaviour && behaviour._awoken)
                {
                    Engine.Call(behaviour, "OnDestroy");
                }
            }
            gameObject.transform.parent = null;
            Engine.Objects.Remove(gameObject);
        }
        obj._destroyed = true;
    }

    /// <summary>
    /// Does nothing here; in Unity it keeps the object alive across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
    }

    /// <summary>
    /// Calls the action with each field that Unity serializes: public or [SerializeField].
    /// </summary>
    internal static void ForEachSerializedField(object target, Action<FieldInfo> action)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                {
                    action(field);
                }
            }
        }
    }

    /// <summary>
    /// A [Serializable] class that Unity serializes by value, such as ItemData or UnityEvent.
    /// </summary>
    internal static bool IsSerializedByValue(Type type)
    {
        return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
            && type.IsDefined(typeof(SerializableAttribute), false);
    }

    private static void CopySerialized(object from, object to)
    {
        ForEachSerializedField(from, field => field.SetValue(to, Copy(field.GetValue(from))));
    }

    /// <summary>
    /// Unlike Unity's Instantiate, references to engine objects are copied as they are and never
    /// remapped to the clone's own components or children. Arrays are shared, since only generic
    /// lists are copied.
    /// </summary>
    private static object Copy(object value)
    {
        if (value is IList list && value.GetType().IsGenericType)
        {
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list)
            {
                copy.Add(Copy(item));
            }
            return copy;
        }
        if (value != null && IsSerializedByValue(value.GetType()))
        {
            object copy = Activator.CreateInstance(value.GetType(), true);
            CopySerialized(value, copy);
            return copy;
        }
        return value;
    }
}
