// Stand-in for Unity's physics, which can't be had here: sphere colliders, rigidbodies that drift
// and slow down, and the two queries that the scripts make.
using System;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Queries over the enabled colliders of active objects.
/// </summary>
public static class Physics
{
    public static Collider[] OverlapSphere(Vector3 position, float radius)
    {
        return Engine.All<Collider>().Where(c => c.enabled && Vector3.Distance(position, c.transform.position) <= radius + c.WorldRadius).ToArray();
    }

    /// <summary>
    /// Finds the nearest collider that the ray enters; one that holds the ray's origin isn't hit.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        foreach (Collider collider in Engine.All<Collider>().Where(c => c.enabled))
        {
            Vector3 offset = collider.transform.position - ray.origin;
            float along = Vector3.Dot(offset, ray.direction);
            float radiusSquared = collider.WorldRadius * collider.WorldRadius;
            float acrossSquared = offset.sqrMagnitude - along * along;
            if (offset.sqrMagnitude <= radiusSquared || acrossSquared > radiusSquared)
            {
                continue;
            }
            float distance = along - (float)Math.Sqrt(radiusSquared - acrossSquared);
            if (distance >= 0f && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
            {
                hitInfo = new RaycastHit { collider = collider, distance = distance };
            }
        }
        return hitInfo.collider != null;
    }
}

/// <summary>
/// A ray with a normalized direction.
/// </summary>
public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

/// <summary>
/// What a ray hit and how far along it.
/// </summary>
public struct RaycastHit
{
    public Collider collider;
    public float distance;
}

/// <summary>
/// A collider; only spheres exist here.
/// </summary>
public abstract class Collider : Behaviour
{
    internal abstract float WorldRadius { get; }
}

/// <summary>
/// A sphere around the object's position, scaled by its largest local scale.
/// </summary>
public class SphereCollider : Collider
{
    public float radius = 0.5f;

    internal override float WorldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Max(Math.Abs(transform.localScale.y), Math.Abs(transform.localScale.z)));
}

public enum ForceMode
{
    Impulse
}

/// <summary>
/// A body of mass 1 whose velocity moves it each physics step, slowed by its damping and pulled by
/// gravity when that is on.
/// </summary>
public class Rigidbody : Component
{
    public bool useGravity = true;
    public float linearDamping;
    internal Vector3 _velocity;

    public Vector3 position => transform.position;

    public void AddForce(Vector3 force, ForceMode mode)
    {
        _velocity += force;
    }

    public void MovePosition(Vector3 position)
    {
        transform.position = position;
    }

    internal void Step(float deltaTime)
    {
        if (useGravity)
        {
            _velocity += new Vector3(0f, -9.81f, 0f) * deltaTime;
        }
        _velocity *= 1f / (1f + deltaTime * linearDamping);
        transform.position += _velocity * deltaTime;
    }
}
