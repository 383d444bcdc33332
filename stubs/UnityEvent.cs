// Stand-in for Unity's UnityEngine.Events, which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events;

public delegate void UnityAction();

/// <summary>
/// An event with listeners added at run time; a copy of it made by Instantiate has none.
/// </summary>
[Serializable]
public class UnityEvent
{
    private readonly List<UnityAction> _listeners = new List<UnityAction>();

    public void AddListener(UnityAction call)
    {
        _listeners.Add(call);
    }

    public void Invoke()
    {
        foreach (UnityAction listener in _listeners.ToList())
        {
            listener();
        }
    }
}

/// <summary>
/// An event with one argument. Nothing here adds listeners to it, so Invoke calls none.
/// </summary>
[Serializable]
public class UnityEvent<T0>
{
    public void Invoke(T0 arg0)
    {
    }
}
