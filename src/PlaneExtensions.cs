using UnityEngine;

public static class PlaneExtensions
{
    public static Plane MoveTowards(Plane planeA, Plane planeB, Vector3 commonInPoint, float maxDelta)
    {
        // Steps planeA's normal toward planeB's by at most maxDelta; the Plane constructor
        // normalizes it and passes the plane through commonInPoint.
        return new Plane(Vector3.MoveTowards(planeA.normal, planeB.normal, maxDelta), commonInPoint);
    }
}
