// Stand-in for the Unity engine, not Unity's code: the vector, rotation and Mathf members called.
#pragma warning disable CS0660, CS0661
using System;

namespace UnityEngine;

public struct Vector3(float x, float y, float z)
{
    public float x = x;
    public float y = y;
    public float z = z;

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    /// <summary>
    /// This compares exactly through Equals, unlike Unity, whose Vector3 == treats vectors within a
    /// tiny distance as equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
    public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

/// <summary>
/// Kept as Euler degrees; turns a vector about z, then x, then y, as Unity does.
/// </summary>
public struct Quaternion
{
    /// <summary>
    /// This holds Euler angles rather than the x, y, z and w components that Unity's Quaternion
    /// keeps.
    /// </summary>
    internal Vector3 euler;

    public static Quaternion identity => default;

    public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(x, y, z) };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        (v.x, v.y) = Turn(v.x, v.y, q.euler.z);
        (v.y, v.z) = Turn(v.y, v.z, q.euler.x);
        (v.z, v.x) = Turn(v.z, v.x, q.euler.y);
        return v;
    }

    private static (float, float) Turn(float a, float b, float degrees)
    {
        float r = degrees * MathF.PI / 180;
        return (a * MathF.Cos(r) - b * MathF.Sin(r), a * MathF.Sin(r) + b * MathF.Cos(r));
    }
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    public static float LerpAngle(float a, float b, float t) => Lerp(a, a + DeltaAngle(a, b), t);

    /// <summary>
    /// The shortest turn from current to target, in -180..180 degrees.
    /// </summary>
    public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
}
