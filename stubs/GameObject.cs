// Stand-in for Unity's GameObject, which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// A scene object: a Transform first, then its other components. Its behaviours wake when it first
/// becomes active in the hierarchy.
/// </summary>
public class GameObject : Object
{
    internal readonly List<Component> _components = new List<Component>();
    internal bool _activeSelf = true;

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.Objects.Add(this);
    }

    public Transform transform => (Transform)_components[0];

    public bool activeSelf => _activeSelf;

    public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type, true);
        component._gameObject = this;
        ForEachSerializedField(component, field =>
        {
            if (field.GetValue(component) == null && IsSerializedByValue(field.FieldType))
            {
                field.SetValue(component, Activator.CreateInstance(field.FieldType, true));
            }
        });
        _components.Add(component);
        Wake();
        return component;
    }

    public T GetComponent<T>()
    {
        return _components.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Unlike Unity, which calls OnEnable or OnDisable on each change of active state, this method
    /// only stores the flag and runs Awake once for components not yet awoken.
    /// </summary>
    public void SetActive(bool value)
    {
        _activeSelf = value;
        Wake();
    }

    internal void Wake()
    {
        if (!activeInHierarchy)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().Where(b => !b._awoken).ToList())
        {
            behaviour._awoken = true;
            Engine.Call(behaviour, "Awake");
        }
        foreach (Transform child in transform._children.ToList())
        {
            child.gameObject.Wake();
        }
    }
}
