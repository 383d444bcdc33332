// Stand-in for FMOD for Unity, which can't be had here: it plays nothing and prints each one-shot.
using System;
using UnityEngine;

namespace FMODUnity;

/// <summary>
/// Names an FMOD event by its path.
/// </summary>
public struct EventReference
{
    public string Path;
}

/// <summary>
/// FMOD's runtime, which prints each one-shot with its event path and position.
/// </summary>
public static class RuntimeManager
{
    public static void PlayOneShot(EventReference eventReference, Vector3 position)
    {
        Console.WriteLine($"FMOD one-shot: {eventReference.Path} at {position}");
    }
}
