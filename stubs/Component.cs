// Stand-in for Unity's Component, Behaviour and MonoBehaviour, which can't be had here.
using System.Collections;

namespace UnityEngine;

/// <summary>
/// A part of a GameObject.
/// </summary>
public class Component : Object
{
    internal GameObject _gameObject;

    public GameObject gameObject => _gameObject;

    public Transform transform => _gameObject.transform;

    public T GetComponent<T>()
    {
        return _gameObject.GetComponent<T>();
    }
}

/// <summary>
/// A component that can be turned off.
/// </summary>
public class Behaviour : Component
{
    public bool enabled = true;
}

/// <summary>
/// A script: Engine calls its Awake, Start, Update, FixedUpdate and OnDestroy and runs its
/// coroutines.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool _awoken;
    internal bool _started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.StartCoroutine(this, routine);
    }

    public static void print(object message)
    {
        Debug.Log(message);
    }
}
