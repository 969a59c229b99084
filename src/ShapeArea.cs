/*
 * Describes a box, cylinder or sphere placed at a caller-given center plus a fixed offset, and
 * answers whether a point lies inside it. Contains first collapses each ignored axis by copying
 * the center's coordinate into the point, so that axis never affects the result. It then applies
 * the shape's own test. Draw renders the same shape as a gizmo at the same offset center, so the
 * drawn shape matches the tested area.
 */
using System;
using UnityEngine;

[Serializable]
public class ShapeArea
{
    [SerializeField] protected Shape areaShape;
    [SerializeField] protected float radius = 1f;
    [SerializeField] protected float height = 1f;
    [SerializeField] protected Vector3 size = Vector3.one;
    [SerializeField] protected Vector3 offset;

    [SerializeField] protected bool ignoreYAxis = true;
    [SerializeField] protected bool ignoreXAxis = false;
    [SerializeField] protected bool ignoreZAxis = false;

    public Shape AreaShape => areaShape;
    public float Radius => radius;
    public Vector3 Size => size;

    public bool Contains(Vector3 areaCenter, Vector3 point)
    {
        var actualAreaCenter = areaCenter + offset;

        // Example with the default ignoreYAxis: point (1, 10, 0) and center (0, 0, 0) become (1,
        // 0, 0), so height is disregarded.
        point.x = ignoreXAxis ? actualAreaCenter.x : point.x;
        point.y = ignoreYAxis ? actualAreaCenter.y : point.y;
        point.z = ignoreZAxis ? actualAreaCenter.z : point.z;

        switch (areaShape)
        {
            case Shape.Box:

                // The box test is inclusive on each half-extent. With size (2, 2, 2), a point
                // passes when every axis difference is at most 1.
                var diff = point - actualAreaCenter;

                return diff.x.Abs() <= size.x / 2f && 
                       diff.y.Abs() <= size.y / 2f &&
                       diff.z.Abs() <= size.z / 2f;

            case Shape.Cylinder:

                // The cylinder's axis is z. Vector2.Distance drops z, so the radius is checked in
                // the x–y plane. Both comparisons are strict, so points exactly on the surface are
                // outside.
                return Mathf.Abs(actualAreaCenter.z - point.z) < height / 2f && 
                       Vector2.Distance(actualAreaCenter, point) < radius;

            case Shape.Sphere:
                // The sphere test is strict, so a point exactly at the radius is outside.
                return Vector3.Distance(actualAreaCenter, point) < radius;
        }

        // Any shape value not handled above is treated as containing nothing.
        return false;
    }

    public void Draw(Vector3 center, Color color)
    {
        Gizmos.color = color;
        var actualAreaCenter = center + offset;

        switch (areaShape)
        {
            case Shape.Box:
                Gizmos.DrawWireCube(actualAreaCenter, size);
                break;

            case Shape.Cylinder:
                // The cylinder is drawn along Vector3.forward to match the z-axis test in
                // Contains.
                GizmosExtensions.DrawCylinder(actualAreaCenter, Vector3.forward, radius, height);
                break;

            case Shape.Sphere:
                Gizmos.DrawWireSphere(actualAreaCenter, radius);
                break;
        }
    }

    public void Draw(Vector3 center)
    {
        // Draws in whatever gizmo color is already set.
        Draw(center, Gizmos.color);
    }
}
