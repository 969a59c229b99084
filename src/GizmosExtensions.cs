/*
 * Gizmo counterparts of the debug shapes, drawn with Gizmos.DrawLine, so they show only when
 * called from Unity's gizmo callbacks and use the current Gizmos.color.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class GizmosExtensions
{
    public static void DrawCircle(Vector3 center, Vector3 normal, float radius, int resolution = 16)
    {
        normal.CalculatePerpedicularVectors(center, out Vector3 vectorA, out Vector3 vectorB);

        var arrayOfPoints = new Vector3[resolution];

        // Same stepping as the debug circle: 2π/resolution per point, consecutive points joined,
        // then the loop closed.
        for (var i = 0; i < resolution; i++)
        {
            var angle = i * 2 * Mathf.PI / resolution;
            arrayOfPoints[i] = center + vectorA * radius * Mathf.Sin(angle) + vectorB * radius * Mathf.Cos(angle);
            if (i != 0)
            {
                Gizmos.DrawLine(arrayOfPoints[i], arrayOfPoints[i-1]);
            }
        }
        Gizmos.DrawLine(arrayOfPoints[arrayOfPoints.Length-1], arrayOfPoints[0]);
    }

    
    public static void DrawCylinder(Vector3 center, Vector3 normal, float radius, float height, int resolution = 16)
    {
        // Two end caps offset half the height along normal each way, with no side lines; height 2
        // and a unit normal put them at center ± normal.
        DrawCircle(center + height * 0.5f * normal, normal, radius, resolution);
        DrawCircle(center - height * 0.5f * normal, normal, radius, resolution);
    }
}
