/*
 * Draws world-space debug lines as white screen overlays on the attached camera and also sends
 * them to Debug.DrawLine. DrawLine and DrawRay can be called from anywhere through the static
 * instance set in Awake. Each call converts the end points to viewport coordinates and queues
 * them. OnPostRender then draws the queued lines once and empties the queue.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DebugDraw : MonoBehaviour
{
    class Line
    {
        public Vector2 begin;
        public Vector2 end;
    }

    private static DebugDraw instance;

    private Queue<Line> lines = new Queue<Line>();

    private Camera cam;

    private Material mat;

    void Awake()
    {
        cam = GetComponent<Camera>();

        // Alpha blending with culling off and depth writes off makes the lines draw on top, facing
        // either way.
        mat = new Material(Shader.Find("Hidden/Internal-Colored"));
        mat.hideFlags = HideFlags.HideAndDontSave;
        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
        mat.SetInt("_ZWrite", 0);

        instance = this;
    }

    void OnDestroy()
    {
        Destroy(mat);
    }

    void OnPostRender()
    {
        GL.PushMatrix();

        mat.SetPass(0);
        // The orthographic 0..1 space matches the viewport points queued by DrawLine.
        GL.LoadOrtho();

        // Dequeuing empties the queue, so a line has to be queued again each frame to stay
        // visible.
        while (lines.Count > 0)
        {
            Line line = lines.Dequeue();

            GL.Begin(GL.LINES);

            GL.Color(Color.white);

            GL.Vertex(line.begin);
            GL.Vertex(line.end);

            GL.End();
        }

        GL.PopMatrix();
    }

    public static void DrawRay(Vector3 origin, Vector3 direction, float length = 50)
    {
        DrawLine(origin, origin + direction * length);
    }
    
    public static void DrawLine(Vector3 begin, Vector3 end)
    {
        Debug.DrawLine(begin, end);

        // This needs a DebugDraw to have run Awake first. Viewport z is dropped when the points
        // become Vector2.
        Vector2 p0 = instance.cam.WorldToViewportPoint(begin);
        Vector2 p1 = instance.cam.WorldToViewportPoint(end);

        instance.lines.Enqueue(new Line { begin = p0, end = p1 });
    }
}
