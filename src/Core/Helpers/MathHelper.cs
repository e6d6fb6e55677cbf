using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

/// <summary>
/// Small maths used across the game: distances, directions, spreads, iteration and conversions
/// between DateTime and JavaScript (Unix epoch) milliseconds. Kept in the global namespace, as
/// every part of the game calls it without a using.
/// </summary>
public static class MathHelper
{
    private const float ZERO_EPSILON = 1e-5f;

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Direction from owner to target, normalized; with ignoreHeight the height difference is
    /// dropped first. Zero when either is missing or both stand at the same point.
    /// </summary>
    public static Vector3 CalculateTargetFireDirection(IGameObject owner, IGameObject target, bool ignoreHeight = false)
    {
        if (owner == null || target == null)
        {
            return Vector3.zero;
        }

        Vector3 direction = target.Position - owner.Position;
        if (ignoreHeight)
        {
            direction.y = 0f;
        }

        return direction.normalized;
    }

    /// <summary>
    /// Turns the direction from toward to by the fraction t of the angle between them.
    /// </summary>
    public static Vector3 DirectionLerp(Vector3 from, Vector3 to, float t)
    {
        if (IsZero(from))
        {
            return to;
        }

        return Vector3.Slerp(from, to, Mathf.Clamp01(t));
    }

    public static float Distance(Vector3 a, Vector3 b, bool ignoreHeight = false)
    {
        if (ignoreHeight)
        {
            a.y = 0f;
            b.y = 0f;
        }

        return Vector3.Distance(a, b);
    }

    public static bool IsPointInsideDistance(Vector3 a, Vector3 b, float distance)
    {
        return (a - b).sqrMagnitude <= distance * distance;
    }

    public static bool IsPointOutsideDistance(Vector3 a, Vector3 b, float distance)
    {
        return !IsPointInsideDistance(a, b, distance);
    }

    /// <summary>
    /// Like IsPointInsideDistance, on the ground plane (height ignored).
    /// </summary>
    public static bool IsPointInsideDistance2D(Vector3 a, Vector3 b, float distance)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return dx * dx + dz * dz <= distance * distance;
    }

    public static bool IsZero(this Vector3 vector)
    {
        return vector.sqrMagnitude < ZERO_EPSILON * ZERO_EPSILON;
    }

    public static float Half(float value)
    {
        return value * 0.5f;
    }

    /// <summary>
    /// Turns the direction about the vertical axis by a random angle within the spread angle
    /// (half to each side).
    /// </summary>
    public static Vector3 SpreadHoriontal(Vector3 direction, float spreadAngle)
    {
        if (spreadAngle <= 0f)
        {
            return direction;
        }

        float halfAngle = Half(spreadAngle);
        return Quaternion.AngleAxis(UnityEngine.Random.Range(-halfAngle, halfAngle), Vector3.up) * direction;
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
        {
            action(item);
        }
    }

    /// <summary>
    /// Calls the action count times with the indexes 0 .. count - 1.
    /// </summary>
    public static void Iterate(int count, Action<int> action)
    {
        for (int i = 0; i < count; i++)
        {
            action(i);
        }
    }

    public static ulong Power(ulong value, int power)
    {
        ulong result = 1;
        for (int i = 0; i < power; i++)
        {
            result *= value;
        }

        return result;
    }

    /// <summary>
    /// Milliseconds since the Unix epoch, as JavaScript's Date keeps them.
    /// </summary>
    public static long ToJavaScriptMilliseconds(DateTime dateTime)
    {
        return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
    }

    public static DateTime ToDateTimeFromJavaMilliseconds(this long milliseconds)
    {
        return UnixEpoch.AddMilliseconds(milliseconds);
    }
}
