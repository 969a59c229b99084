using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// Gives two unit vectors perpendicular to the normal and to each other. The center does not
    /// change them.
    /// </summary>
    public static void CalculatePerpedicularVectors(this Vector3 normal, Vector3 center, out Vector3 vectorA, out Vector3 vectorB)
    {
        // Crossing with an axis the normal is not close to keeps the result well defined.
        Vector3 reference = Mathf.Abs(normal.normalized.y) < 0.9f ? Vector3.up : Vector3.right;
        vectorA = Vector3.Cross(normal, reference).normalized;
        vectorB = Vector3.Cross(normal, vectorA).normalized;
    }

    /// <summary>
    /// Cubic Bézier from start (t = 0) to end (t = 1), pulled towards startControl near the start
    /// and endControl near the end.
    /// </summary>
    public static Vector3 BezierLerp(this Vector3 start, Vector3 startControl, Vector3 end, Vector3 endControl, float t)
    {
        float u = 1f - t;
        return u * u * u * start + 3f * u * u * t * startControl + 3f * u * t * t * endControl + t * t * t * end;
    }
}
