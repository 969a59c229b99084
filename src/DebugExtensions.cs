/*
 * Draws debug shapes as Debug.DrawLine segments: circles, wire boxes, three-circle spheres, plane
 * markers and Bounds, plus two logging helpers. DrawCircle and DrawWiredCube are the primitives;
 * DrawWiredSphere and DrawBounds build on them, and DrawCircle and DrawPlane take their in-plane
 * directions from CalculatePerpedicularVectors. LogObj prefixes a message with the caller's method
 * name and line.
 */
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class DebugExtensions
{
    public static void DrawCircle(Vector3 center, Vector3 normal, float radius, Color color = default, int resolution = 16)
    {
        normal.CalculatePerpedicularVectors(center, out Vector3 vectorA, out Vector3 vectorB);

        // Points go around the circle in the plane of vectorA and vectorB at equal steps of
        // 2π/resolution (22.5° at the default 16); each new point is joined to the previous one.
        var arrayOfPoints = new Vector3[resolution];

        for (var i = 0; i < resolution; i++)
        {
            var angle = i * 2 * Mathf.PI / resolution;
            arrayOfPoints[i] = center + vectorA * radius * Mathf.Sin(angle) + vectorB * radius * Mathf.Cos(angle);
            if (i != 0)
            {
                Debug.DrawLine(arrayOfPoints[i], arrayOfPoints[i-1], color);
            }
        }
        // The segment from the last point back to the first closes the loop.
        Debug.DrawLine(arrayOfPoints[arrayOfPoints.Length-1], arrayOfPoints[0], color);
    }
        
    public static void DrawWiredCube(Vector3 center, Vector3 size, Color color = default)
    {
        // Corners are center ± half size on each axis; point1-4 form the lower (-y) face and the U
        // points the upper face, giving 4 + 4 + 4 vertical = 12 edges.
        var point1 = center + new Vector3(-size.x / 2, -size.y / 2, -size.z / 2);
        var point2 = center + new Vector3(size.x / 2, -size.y / 2, -size.z / 2);
        var point3 = center + new Vector3(size.x / 2, -size.y / 2, size.z / 2);
        var point4 = center + new Vector3(-size.x / 2, -size.y / 2, size.z / 2);
        var point1U = center + new Vector3(-size.x / 2, size.y / 2, -size.z / 2);
        var point2U = center + new Vector3(size.x / 2, size.y / 2, -size.z / 2);
        var point3U = center + new Vector3(size.x / 2, size.y / 2, size.z / 2);
        var point4U = center + new Vector3(-size.x / 2, size.y / 2, size.z / 2);

        Debug.DrawLine(point1, point2, color);
        Debug.DrawLine(point2, point3, color);
        Debug.DrawLine(point3, point4, color);
        Debug.DrawLine(point4, point1, color);

        Debug.DrawLine(point1U, point2U, color);
        Debug.DrawLine(point2U, point3U, color);
        Debug.DrawLine(point3U, point4U, color);
        Debug.DrawLine(point4U, point1U, color);

        Debug.DrawLine(point1, point1U, color);
        Debug.DrawLine(point2, point2U, color);
        Debug.DrawLine(point3, point3U, color);
        Debug.DrawLine(point4, point4U, color);
    }
        
    public static void DrawWiredSphere(Vector3 center, float radius, Color color = default)
    {
        // Three circles about the up, right and forward axes, at DrawCircle's default resolution.
        DrawCircle(center, Vector3.up, radius, color);
        DrawCircle(center, Vector3.right, radius, color);
        DrawCircle(center, Vector3.forward, radius, color);
    }

    public static void DrawPlane(Vector3 inNormal, Vector3 inPoint, Color color = default)
    {
        // Shows the normal as a ray from inPoint, then an X of two diagonals across the plane
        // through inPoint.
        Debug.DrawRay(inPoint, inNormal, color);
        inNormal.CalculatePerpedicularVectors(inPoint, out Vector3 vectorA, out Vector3 vectorB);

        Debug.DrawLine(inPoint + vectorA + vectorB, inPoint - vectorA - vectorB, color);
        Debug.DrawLine(inPoint + vectorA - vectorB, inPoint - vectorA + vectorB, color);
    }

    public static void DrawBounds(Bounds bounds, Color color = default)
    {
        // Bounds.extents is half the size, so doubling it gives the full box size DrawWiredCube
        // expects.
        DrawWiredCube(bounds.center, bounds.extents * 2, color);
    }

    public static void LogObj(params object[] add)
    {
        var stackTrace = new System.Diagnostics.StackTrace(true);
        // Frame 0 is LogObj itself, so frame 1 is the caller; the true argument asks for file
        // info, and the line number is 0 without debug symbols. Output looks like "Update, 42: a,
        // b".
        var stackFrame = stackTrace.GetFrame(1);
        var methodBase = stackFrame.GetMethod();

        var builder = new StringBuilder();
        builder.Append(methodBase.Name).Append(", ").Append(stackFrame.GetFileLineNumber());
        if (add.Length > 0)
        {
            builder.Append(": ");
        }
        
        for (var i = 0; i < add.Length; i++)
        {
            builder.Append(add[i]);
            if (i != add.Length - 1)
            {
                builder.Append(", ");
            }
        }
        
        Debug.Log(builder);
    }

    public static void LogVeryBadError(string message)
    {
        // Unity rich-text tags make the console show the message in bold red.
        Debug.LogFormat("<color=red><b>{0}</b></color>", message);
    }
}
