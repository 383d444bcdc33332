// Stand-in for the Unity player loop, which can't be had here, with Time, Application, Debug and
// WaitForSeconds. Engine is this stand-in's own API for the host: run frames, see a quit, find components,
// clear the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Runs frames of 0.02 s, each with one fixed step: Start for new behaviours, FixedUpdate, the
/// physics step, Update, then the coroutines that are due. Disabled behaviours and inactive objects
/// are skipped.
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> Objects = new List<GameObject>();
    private static readonly List<Coroutine> _coroutines = new List<Coroutine>();

    /// <summary>
    /// Set by Application.Quit: the host stops running frames.
    /// </summary>
    public static bool HasQuit { get; internal set; }

    public static void Frame()
    {
        Time.frameCount++;
        Time.time += Time.deltaTime;
        foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b._started))
        {
            if (Runs(behaviour))
            {
                behaviour._started = true;
                Call(behaviour, "Start");
            }
        }
        Tick("FixedUpdate");
        foreach (Rigidbody body in All<Rigidbody>())
        {
            body.Step(Time.fixedDeltaTime);
        }
        Tick("Update");
        foreach (Coroutine coroutine in _coroutines.ToList())
        {
            if (!coroutine.Owner)
            {
                _coroutines.Remove(coroutine);
            }
            else if (coroutine.Owner.gameObject.activeInHierarchy && coroutine.Frame < Time.frameCount && Time.time >= coroutine.WakeTime)
            {
                Resume(coroutine);
            }
        }
    }

    public static void Run(float seconds)
    {
        for (float run = 0f; run < seconds - 1e-4f && !HasQuit; run += Time.deltaTime)
        {
            Frame();
        }
    }

    /// <summary>
    /// Destroys every object and resets time and the quit flag, for a new scene.
    /// </summary>
    public static void Clear()
    {
        foreach (GameObject gameObject in Objects.ToList())
        {
            Object.Destroy(gameObject);
        }
        _coroutines.Clear();
        Time.time = 0f;
        Time.frameCount = 0;
        HasQuit = false;
    }

    /// <summary>
    /// The components of that type on active objects.
    /// </summary>
    public static List<T> All<T>()
    {
        return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components.OfType<T>()).ToList();
    }

    internal static void Call(MonoBehaviour behaviour, string method)
    {
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Resume(new Coroutine { Owner = owner, Routine = routine });
    }

    private static bool Runs(MonoBehaviour behaviour)
    {
        return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
    }

    private static void Tick(string method)
    {
        foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => b._started))
        {
            if (Runs(behaviour))
            {
                Call(behaviour, method);
            }
        }
    }

    private static void Resume(Coroutine coroutine)
    {
        _coroutines.Remove(coroutine);
        if (coroutine.Routine.MoveNext())
        {
            coroutine.WakeTime = Time.time + (coroutine.Routine.Current is WaitForSeconds wait ? wait.Seconds : 0f);
            coroutine.Frame = Time.frameCount;
            _coroutines.Add(coroutine);
        }
    }

    private class Coroutine
    {
        public MonoBehaviour Owner;
        public IEnumerator Routine;
        public float WakeTime;
        public int Frame;
    }
}

/// <summary>
/// Game time, advanced by Engine.
/// </summary>
public static class Time
{
    public static float time { get; internal set; }

    public static int frameCount { get; internal set; }

    public static float deltaTime => 0.02f;

    public static float fixedDeltaTime => 0.02f;
}

/// <summary>
/// Makes a coroutine wait that many seconds of game time.
/// </summary>
public class WaitForSeconds
{
    internal readonly float Seconds;

    public WaitForSeconds(float seconds)
    {
        Seconds = seconds;
    }
}

/// <summary>
/// The built program's folders, and quitting.
/// </summary>
public static class Application
{
    public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    public static void Quit()
    {
        Engine.HasQuit = true;
    }
}

/// <summary>
/// Writes log lines to the console.
/// </summary>
public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void LogWarning(object message)
    {
        Console.WriteLine("Warning: " + message);
    }

    public static void LogError(object message)
    {
        Console.WriteLine("Error: " + message);
    }
}
