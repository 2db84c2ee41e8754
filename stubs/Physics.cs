// Stand-in for the Unity engine, not Unity's code: no gravity and no collision response. A
// Rigidbody only moves by its velocity, the host reports contacts, and Raycast tests boxes.
using System;
using System.Linq;

namespace UnityEngine;

public enum ForceMode
{
    Force,
    Impulse
}

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;
    public Vector3 angularVelocity;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
        velocity += force * ((mode == ForceMode.Impulse ? 1 : Time.deltaTime) / mass);
}

/// <summary>
/// A box of size around its object's position.
/// </summary>
public class Collider : Behaviour
{
    public bool isTrigger;
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Collision
{
    public Transform transform;
}

public struct RaycastHit
{
    public Collider collider;
}

public static class Physics
{
    /// <summary>
    /// The nearest active, enabled box within maxDistance, skipping a box that holds the origin.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        foreach (Collider box in Engine.Components<Collider>().Where(c => c.enabled))
        {
            Vector3 min = box.transform.position - box.size * 0.5f;
            Vector3 max = box.transform.position + box.size * 0.5f;
            float near = 0;
            float far = maxDistance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= origin[i] >= min[i] && origin[i] <= max[i];
                float a = (min[i] - origin[i]) / direction[i];
                float b = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (!inside && near <= far)
            {
                maxDistance = near;
                hitInfo.collider = box;
            }
        }
        return hitInfo.collider != null;
    }
}
