// Stand-in for Unity's Camera, Screen, Cursor, Renderer, Material, Gizmos and Color, which can't be
// had here. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// A camera with a 60 degree vertical field of view; the first enabled one is the main camera.
/// </summary>
public class Camera : Behaviour
{
    public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled);

    public Ray ScreenPointToRay(Vector3 position)
    {
        float half = (float)Math.Tan(Math.PI / 6.0);
        float x = (position.x / Screen.width * 2f - 1f) * half * Screen.width / Screen.height;
        float y = (position.y / Screen.height * 2f - 1f) * half;
        return new Ray(transform.position, transform.forward + transform.right * x + transform.up * y);
    }
}

/// <summary>
/// The size of the screen in pixels.
/// </summary>
public static class Screen
{
    public static int width => 1920;

    public static int height => 1080;
}

public enum CursorLockMode
{
    None,
    Locked
}

/// <summary>
/// The mouse cursor's lock state.
/// </summary>
public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
}

/// <summary>
/// Draws an object with its materials.
/// </summary>
public class Renderer : Component
{
    public Material[] materials = new Material[0];
}

/// <summary>
/// A material's named shader values.
/// </summary>
public class Material : Object
{
    private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

    public void SetFloat(string name, float value)
    {
        _floats[name] = value;
    }

    public float GetFloat(string name)
    {
        return _floats.GetValueOrDefault(name);
    }
}

/// <summary>
/// Editor drawing, which draws nothing here.
/// </summary>
public static class Gizmos
{
    public static Color color { get; set; }

    public static void DrawWireSphere(Vector3 center, float radius)
    {
    }
}

/// <summary>
/// A colour.
/// </summary>
public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color red => new Color(1f, 0f, 0f);

    public static Color green => new Color(0f, 1f, 0f);
}

/// <summary>
/// Marks a private field that Unity serializes and shows in the Inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

/// <summary>
/// A heading above fields in the Inspector.
/// </summary>
public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}
