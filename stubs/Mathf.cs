// Stand-in for Unity's Mathf and Random, which can't be had here.
using System;

namespace UnityEngine;

/// <summary>
/// Float maths as the scripts call it.
/// </summary>
public static class Mathf
{
    public static float Clamp(float value, float min, float max)
    {
        return Math.Clamp(value, min, max);
    }

    public static float Min(float a, float b)
    {
        return Math.Min(a, b);
    }

    public static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * Clamp(t, 0f, 1f);
    }

    public static float InverseLerp(float a, float b, float value)
    {
        return a == b ? 0f : Clamp((value - a) / (b - a), 0f, 1f);
    }

    public static int RoundToInt(float f)
    {
        return (int)Math.Round(f);
    }
}

/// <summary>
/// Random numbers: an int range excludes its maximum, a float range includes it.
/// </summary>
public static class Random
{
    private static readonly System.Random _random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive)
    {
        return minInclusive < maxExclusive ? _random.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 point;
            do
            {
                point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            }
            while (point.sqrMagnitude > 1f);
            return point;
        }
    }
}
