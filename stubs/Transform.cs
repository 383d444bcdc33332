// Stand-in for Unity's Transform, which can't be had here.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Position, rotation and scale, local to a parent that the object follows.
/// </summary>
public class Transform : Component
{
    internal readonly List<Transform> _children = new List<Transform>();
    private Transform _parent;

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Setting the parent keeps the local values, as SetParent(parent, false) does.
    /// </summary>
    public Transform parent
    {
        get => _parent;
        set
        {
            _parent?._children.Remove(this);
            _parent = value;
            value?._children.Add(this);
        }
    }

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
        set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
    }

    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 right => rotation * Vector3.right;

    public Vector3 up => rotation * Vector3.up;

    public void Rotate(float xAngle, float yAngle, float zAngle)
    {
        localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
