/*
 * Walks a 3D Bresenham line between two points on an integer grid that is steps times finer than
 * world units, and yields each grid cell scaled back down as a boxed Vector3. Init, or the full
 * constructor, scales both ends by steps. GetEnumerator truncates both ends to ints and picks the
 * axis with the largest change. It then moves that axis one cell per point while integer error
 * terms decide when the other two axes step. Each new enumeration starts again from start.
 */
using System.Collections;
using UnityEngine;
   
public class Bresenham3D : IEnumerable
{
    Vector3 start, end;
    /// <summary>
    /// Scale from world units to grid cells. With the parameterless constructor and no Init call,
    /// start and end stay zero and enumeration yields only (0,0,0).
    /// </summary>
    float steps = 1;

    public Bresenham3D() { }

    public Bresenham3D(Vector3 p_start, Vector3 p_end, float p_steps = 1)
    {
        Init(p_start, p_end, p_steps);
    }

    public void Init(Vector3 p_start, Vector3 p_end, float p_steps = 1)
    {
        steps = p_steps;

        start = p_start * steps;
        end = p_end * steps;
    }

    public IEnumerator GetEnumerator()
    {
        Vector3 point;
        int dx = (int)end.x - (int)start.x;
        int dy = (int)end.y - (int)start.y;
        int dz = (int)end.z - (int)start.z;
        // Deltas are doubled so each error term can start at half the dominant delta without
        // fractions. Example: start (0,0,0), end (3,1,0) and steps 1 give ax 6 and ay 2, and yield
        // (0,0,0), (1,0,0), (2,1,0), (3,1,0).
        int ax = Mathf.Abs(dx) << 1;
        int ay = Mathf.Abs(dy) << 1;
        int az = Mathf.Abs(dz) << 1;
        int sx = (int)Mathf.Sign(dx);
        int sy = (int)Mathf.Sign(dy);
        int sz = (int)Mathf.Sign(dz);
        int x = (int)start.x;
        int y = (int)start.y;
        int z = (int)start.z;
        int xd, yd, zd;

        // Ties go to x, then to y. Only the dominant axis is checked against the end, and it
        // reaches the end exactly after |delta| moves.
        if (ax >= Mathf.Max(ay, az))            /* x dominant */
        {
            yd = ay - (ax >> 1);
            zd = az - (ax >> 1);
            for (; ; )
            {
                // Dividing by steps and truncating maps grid cells back to world cells. With steps
                // 2, consecutive yields can repeat: grid x from 0 to 6 gives 0,0,1,1,2,2,3.
                point.x = (int)(x / steps);
                point.y = (int)(y / steps);
                point.z = (int)(z / steps);
                yield return point;

                if (x == (int)end.x) yield break;

                if (yd >= 0)
                {
                    y += sy;
                    yd -= ax;
                }

                if (zd >= 0)
                {
                    z += sz;
                    zd -= ax;
                }

                x += sx;
                yd += ay;
                zd += az;
            }
        }
        else if (ay >= Mathf.Max(ax, az))            /* y dominant */
        {
            xd = ax - (ay >> 1);
            zd = az - (ay >> 1);
            for (; ; )
            {
                point.x = (int)(x / steps);
                point.y = (int)(y / steps);
                point.z = (int)(z / steps);
                yield return point;

                if (y == (int)end.y) yield break;

                if (xd >= 0)
                {
                    x += sx;
                    xd -= ay;
                }

                if (zd >= 0)
                {
                    z += sz;
                    zd -= ay;
                }

                y += sy;
                xd += ax;
                zd += az;
            }
        }
        else if (az >= Mathf.Max(ax, ay))            /* z dominant */
        {
            xd = ax - (az >> 1);
            yd = ay - (az >> 1);
            for (; ; )
            {
                point.x = (int)(x / steps);
                point.y = (int)(y / steps);
                point.z = (int)(z / steps);
                yield return point;

                if (z == (int)end.z) yield break;

                if (xd >= 0)
                {
                    x += sx;
                    xd -= az;
                }

                if (yd >= 0)
                {
                    y += sy;
                    yd -= az;
                }

                z += sz;
                xd += ax;
                yd += ay;
            }
        }
    }
}
