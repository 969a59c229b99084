/*
 * Builds a tube mesh along a cubic Bézier curve between two anchor transforms, in play mode and in
 * the editor. Each anchor's control point is pushed out along its forward direction, so the tube
 * leaves each anchor along that anchor's facing. Draw samples resolution + 1 points along the
 * curve. It places a ring of segmentResolution vertices around each point, repeating the first
 * angle as the last vertex, and then stitches each ring to the next with quads. Update rebuilds
 * only every updateEveryFrames frames while the renderer is visible, or every frame when no
 * renderer is found. The mesh is created lazily, assigned to the MeshFilter, and replaced whenever
 * the vertex count changes.
 */
using BELVONO.Input;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TubeRenderer : MonoBehaviour
{
    [SerializeField] private float radius = 0.02f;
    [SerializeField] private int resolution = 20;
    [SerializeField] private int segmentResolution = 10;
    [SerializeField] private float bendFromAnchorDist = 0.6f;
    [SerializeField] private int updateEveryFrames = 4;
    [SerializeField] private Transform anchorA;
    [SerializeField] private Transform anchorB;
    private Mesh resultMesh;
    private MeshRenderer meshRenderer;

    private void Start() {
        meshRenderer = GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
        // Disabling dynamic occlusion keeps the tube from being culled by occlusion culling while
        // it moves.
        meshRenderer.allowOcclusionWhenDynamic = false;
        // An empty mesh is never visible, so the first one is built here.
        Draw();
    }

    private void Update() {
        // isVisible is false when no camera renders the tube, so off-screen tubes are not rebuilt.
        // With updateEveryFrames 4, only frames whose count is divisible by 4 rebuild.
        bool shouldUpdate =
            meshRenderer != null && meshRenderer.isVisible && Time.frameCount % updateEveryFrames == 0;

        if (meshRenderer == null || shouldUpdate) {
            Draw();
        }
    }

    public void Draw() {
        Draw(anchorA, anchorB, resolution);
    }

    public void Draw(Transform anchorA, Transform anchorB, int resolution) {
        if (resultMesh == null) {
            resultMesh = new Mesh();
            resultMesh.name = "Tube";
            // Marking the mesh dynamic tells Unity its buffers will be rewritten often.
            resultMesh.MarkDynamic();
            GetComponent<MeshFilter>().sharedMesh = resultMesh;
        }

        if (anchorA == null) {
            return;
        }

        if (anchorB == null) {
            return;
        }

        // t runs from 0 to 1 inclusive in steps of 1/resolution; for example, resolution 20 gives
        // steps of 0.05.
        Vector3[] path = new Vector3[resolution + 1];

        Vector3 controlA = anchorA.position + anchorA.transform.forward * bendFromAnchorDist;
        Vector3 controlB = anchorB.position + anchorB.transform.forward * bendFromAnchorDist;

        for (int i = 0; i <= resolution; i++) {
            // The extension takes the start, start control, end and end control in that order.
            path[i] = anchorA.position.BezierLerp(controlA, anchorB.position, controlB, (float) i / resolution);
        }

        Vector3[] points = new Vector3[path.Length * segmentResolution];
        int[] triangles = new int[6 * segmentResolution * resolution];

        for (int pathPointIndex = 0; pathPointIndex < path.Length; pathPointIndex++) {
            // Points are made relative to the object's position. At each end the point itself
            // stands in for the missing neighbour, so the tangent there is one-sided.
            Vector3 prevPoint = (pathPointIndex == 0 ? path[pathPointIndex] - transform.position : path[pathPointIndex - 1] - transform.position);
            Vector3 currPoint = path[pathPointIndex] - transform.position;
           
            Vector3 nextPoint = (pathPointIndex == path.Length - 1 ? path[pathPointIndex] - transform.position : path[pathPointIndex + 1] - transform.position);

            // The tangent is taken from the next point minus the previous one. The two returned
            // vectors serve as the ring's sine and cosine axes.
            Vector3Extensions.CalculatePerpedicularVectors((nextPoint - prevPoint).normalized, currPoint, out Vector3 perpendicular,
                out Vector3 right);

            for (int i = 0; i < segmentResolution - 1; i++) {
                // Angles are spread over segmentResolution - 1 steps. With 10, that gives 9 steps
                // of 40°, covering 0° to 320°.
                float angle = 2 * Mathf.PI * i / (segmentResolution - 1);
                points[pathPointIndex * segmentResolution + i] =
                    transform.InverseTransformDirection(
                        currPoint + perpendicular * radius * Mathf.Sin(angle) + right * radius * Mathf.Cos(angle)
                    );
            }

            // The last vertex of each ring repeats angle 0, closing the ring on a duplicate
            // vertex.
            float endAngle = 0;
            points[(pathPointIndex + 1) * segmentResolution - 1] =
                transform.InverseTransformDirection(
                    currPoint + perpendicular * radius * Mathf.Sin(endAngle) + right * radius * Mathf.Cos(endAngle)
                );
        }

        // Each pass writes one quad from vertex i, its neighbour i + 1 and the matching pair in
        // the next ring. For example, resolution 20 and segmentResolution 10 give 210 vertices and
        // a 1200-entry triangle array.
        for (int i = 0; i < points.Length - segmentResolution - 1; i++) {
            triangles[6 * i] = i;
            triangles[6 * i + 1] = i + 1;
            triangles[6 * i + 2] = i + segmentResolution;

            triangles[6 * i + 3] = i + 1;
            triangles[6 * i + 4] = i + 1 + segmentResolution;
            triangles[6 * i + 5] = i + segmentResolution;
        }

        // Unity rejects a smaller vertex array while old triangles still index past its end. A
        // changed count therefore discards the mesh and rebuilds into a new, empty one, which
        // passes this check.
        if (resultMesh.vertices.Length != 0 && resultMesh.vertices.Length != points.Length) {
            DestroyImmediate(resultMesh);
            resultMesh = null;
            Draw(anchorA, anchorB, resolution);
            return;
        }

        resultMesh.vertices = points;
        resultMesh.triangles = triangles;
        resultMesh.RecalculateNormals();
    }
}
