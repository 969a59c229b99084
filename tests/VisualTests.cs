/*
 * Tests visual components in built scenes: a pointer, an interest point icon, a tube mesh, a
 * queued debug ray, line-drawing helpers and a primitive mesh cache. Scene builds a root with a
 * player and a "Thing" 2 units ahead at eye height, adding one Image child per name it is given.
 * Private fields are filled with Host.Set before the root is activated. Drawn lines are read back
 * from Host.Lines, and logs from Host.Log.
 */
using System.Linq;
using BELVONO.Input;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VisualTests : SceneTest
{
    /// <summary>
    /// The head position that the facing and distance assertions measure from.
    /// </summary>
    static readonly Vector3 Eye = new Vector3(0, 1.6f, 0);

    static GameObject Scene(out GameObject thing, params string[] images)
    {
        GameObject root = Root();
        ExampleScene.AddPlayer(root, InputProviderType.None);
        thing = Child(root, "Thing", new Vector3(0, 1.6f, 2));
        foreach (string image in images) Child(thing, image, Vector3.zero).AddComponent<Image>();
        return root;
    }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual); }

    [Fact]
    public void PointerTakesItsColourKeepsItsOffsetsFacingTheHeadAndReportsItsDestruction()
    {
        GameObject root = Scene(out GameObject go, "A", "B");
        Image[] sprites = go.GetComponentsInChildren<Image>(true);
        Pointer pointer = go.AddComponent<Pointer>();
        Host.Set(pointer, "pointerSprites", sprites);
        root.SetActive(true);
        int destroyed = 0;
        pointer.DestroyStream.Subscribe(_ => destroyed++);
        // Each setter returns the pointer, so the calls chain. The 0.5 upward offset moves Thing
        // from (0,1.6,2) to (0,2.1,2).
        pointer.SetColor(Color.red).SetRotationOffset(new Vector3(0, 180, 0), true).SetPositionOffset(new Vector3(0, 0.5f, 0));
        Steps(3);

        Vector3 at = new Vector3(0, 2.1f, 2);
        Near(at, go.transform.position);
        // The 180 degree offset turns the facing right round, away from the head.
        Near((at - Eye).normalized, go.transform.forward);
        Assert.All(sprites, s => Assert.Equal(Color.red, s.color));
        // Destroy emits once on DestroyStream, and after one frame the component compares equal to
        // null.
        pointer.Destroy();
        Steps(1);
        Assert.Equal(1, destroyed);
        Assert.True(pointer == null);
    }

    [Theory]
    [InlineData(5f, 2f, 40f)]
    [InlineData(1f, 1f, 40f)]
    [InlineData(5f, 2f, 0f)]
    public void InterestIconRestsTowardItsTargetAtMostTwoUnitsOutWithItsLineEndingAtTheTarget(float distance, float expected, float yaw)
    {
        GameObject root = Scene(out GameObject go, "Icon", "Radial");
        Child(go, "Text", Vector3.zero).AddComponent<Text>();
        InterestPointIcon icon = go.AddComponent<InterestPointIcon>();
        Image[] images = go.GetComponentsInChildren<Image>(true);
        Host.Set(icon, "iconImage", images[0]);
        Host.Set(icon, "radialImage", images[1]);
        Host.Set(icon, "text", go.GetComponentInChildren<Text>(true));
        // aim lies distance units from the eye at the given yaw. The target sits offset below it,
        // so SetTarget with that offset points at aim.
        Vector3 offset = new Vector3(0, 0.5f, 0), aim = Eye + Quaternion.Euler(0, yaw, 0) * Vector3.forward * distance;
        GameObject target = Child(root, "Target", aim - offset);
        root.SetActive(true);
        Steps(1);
        icon.SetupIcon(new Sprite(), new Sprite(), new Material(Shader.Find("Unlit")) { color = Color.green });
        icon.SetTarget(target.transform, offset);
        icon.UpdateIcon(0.4f);

        Vector3 fromEye = go.transform.position - Eye;
        // The icon stays at most 2 units out: 2 for a target 5 away, and 1 for a target 1 away.
        Assert.Equal(expected, fromEye.magnitude, 3);
        // Turned at most 25 degrees from the gaze toward the target; straight ahead on the first update when the target is in the gaze.
        Near(Quaternion.Euler(0, Mathf.Min(25, yaw), 0) * Vector3.forward, fromEye.normalized);
        Near(fromEye.normalized, go.transform.forward);
        LineRenderer line = go.GetComponent<LineRenderer>();
        // The line ends at the target point and starts 0.075 in front of the icon, in the
        // direction of the target.
        Near(aim, line.GetPosition(1));
        Near(go.transform.position + (aim - go.transform.position).normalized * 0.075f, line.GetPosition(0));
        // UpdateIcon's argument becomes the radial fill, and the material's colour ends up on the
        // icon image.
        Assert.Equal(0.4f, images[1].fillAmount);
        Assert.Equal(Color.green, images[0].color);
    }

    [Fact]
    public void TubeMeshRingsCircleTheBezierBetweenItsAnchors()
    {
        GameObject root = Root();
        GameObject a = Child(root, "A", Vector3.zero), b = Child(root, "B", new Vector3(1, 0, 0));
        a.transform.forward = b.transform.forward = Vector3.up;
        GameObject go = Child(root, "Tube", new Vector3(0.5f, 0, 0));
        TubeRenderer tube = go.AddComponent<TubeRenderer>();
        Host.Set(tube, "anchorA", a.transform);
        Host.Set(tube, "anchorB", b.transform);
        root.SetActive(true);
        Steps(4);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // Vertices are compared in world space.
        Vector3[] vertices = mesh.vertices.Select(go.transform.TransformPoint).ToArray();
        // 21 rings of 10 vertices make 210. 20 segments × 10 sides × 2 triangles × 3 indices make
        // 1200.
        Assert.Equal(21 * 10, vertices.Length);
        Assert.Equal(6 * 20 * 10, mesh.triangles.Length);
        // Rings 0, 10 and 20 sit at t = 0, 0.5 and 1: (P0 + 3 P1 + 3 P2 + P3) / 8 = (0.5, 0.45, 0) halfway.
        foreach ((int ring, Vector3 centre) in new[] { (0, Vector3.zero), (10, new Vector3(0.5f, 0.45f, 0)), (20, new Vector3(1, 0, 0)) })
            for (int i = ring * 10; i < ring * 10 + 10; i++)
                Assert.Equal(0.02f, Vector3.Distance(centre, vertices[i]), 4);
        // The middle ring (vertices 100 to 109) lies in the plane x = 0.5, across the tangent
        // there.
        Assert.All(vertices.Skip(100).Take(10), v => Assert.Equal(0.5f, v.x, 4));
        // Evenly spaced round the ring, the last vertex closing it on the first.
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(2 * 0.02f * Mathf.Sin(Mathf.PI / 9), Vector3.Distance(vertices[i], vertices[i + 1]), 4));
        Near(vertices[0], vertices[9]);
    }

    [Fact]
    public void DebugDrawDrawsAQueuedRayOnceAfterTheCameraRenders()
    {
        GameObject root = Root();
        GameObject go = Child(root, "Camera", Vector3.zero);
        go.AddComponent<DebugDraw>();
        root.SetActive(true);
        // The ray runs from (0,0,5) to (2,0,5). Seen from a camera at the origin, its start
        // projects to the viewport centre, with z dropped to 0.
        DebugDraw.DrawRay(new Vector3(0, 0, 5), Vector3.right, 2);
        Steps(1);

        Host.Line line = Assert.Single(Host.Lines);
        Assert.Equal("GL", line.source);
        Vector3 end = go.GetComponent<Camera>().WorldToViewportPoint(new Vector3(2, 0, 5));
        Near(new Vector3(0.5f, 0.5f, 0), line.start);
        Near(new Vector3(end.x, end.y, 0), line.end);
        Steps(1);
        // The queue is emptied after drawing, so the next frame draws nothing.
        Assert.Empty(Host.Lines);
    }

    [Fact]
    public void DrawingHelpersDrawTheirLinesAndLogObjNamesItsCaller()
    {
        Vector3 c = new Vector3(1, 2, 3);
        // Count clears the recorded lines before drawing, so it counts only that call's lines.
        int Count(System.Action draw) { Host.Lines.Clear(); draw(); return Host.Lines.Count; }
        // Line returns its caller's line number, so Line() - 1 is the line of the LogObj call just
        // above the assertion.
        static int Line([System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => line;

        Assert.Equal(16, Count(() => DebugExtensions.DrawCircle(c, Vector3.up, 2, Color.red)));
        // Every segment starts 2 from the centre and ends at the centre's height.
        Assert.All(Host.Lines, l => { Assert.Equal(2, Vector3.Distance(c, l.start), 4); Assert.Equal(c.y, l.end.y, 4); Assert.Equal(Color.red, l.color); });
        Assert.Equal(12, Count(() => DebugExtensions.DrawWiredCube(c, Vector3.one)));
        Assert.Equal(48, Count(() => DebugExtensions.DrawWiredSphere(c, 1)));
        Assert.Equal(3, Count(() => DebugExtensions.DrawPlane(Vector3.up, c)));
        Assert.Equal(12, Count(() => DebugExtensions.DrawBounds(new Bounds(c, Vector3.one))));
        // Every edge starts at a corner: each offset is ±0.5, and 0.25 × 2 = 0.5.
        Assert.All(Host.Lines, l => Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Vector3.Scale(l.start - c, l.start - c) * 2));
        Assert.Equal(16, Count(() => GizmosExtensions.DrawCircle(c, Vector3.up, 1)));
        Assert.Equal(32, Count(() => GizmosExtensions.DrawCylinder(c, Vector3.up, 1, 2)));
        // Every cylinder line starts half its height of 2 above or below the centre.
        Assert.All(Host.Lines, l => Assert.Equal(1, Mathf.Abs(l.start.y - c.y), 4));

        DebugExtensions.LogObj(1, "two");
        Assert.Equal("Log: " + nameof(DrawingHelpersDrawTheirLinesAndLogObjNamesItsCaller) + ", " + (Line() - 1) + ": 1, two", Host.Log.Last());
    }

    [Fact]
    public void MeshRefsCachesOneMeshPerPrimitiveAndLeavesNoObjectBehind()
    {
        Mesh cube = MeshRefs.GetPrimitive(PrimitiveType.Cube);
        Assert.Same(cube, MeshRefs.GetPrimitive(PrimitiveType.Cube));
        Assert.NotSame(cube, MeshRefs.GetPrimitive(PrimitiveType.Sphere));
        // Creating the primitive leaves no GameObject in the scene, and the cached mesh survives.
        Assert.Empty(Object.FindObjectsOfType<GameObject>());
        Assert.True(cube);
    }
}
