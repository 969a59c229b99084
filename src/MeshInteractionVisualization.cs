/*
 * Shows or hides an object by enabling or disabling every MeshRenderer on it and its active
 * children. It also draws those meshes as blue wire gizmos while the object is selected. The
 * renderer and filter lists are captured once in Awake, so renderers added later are not toggled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshInteractionVisualization : InteractionVisualization
{
    private List<MeshRenderer> meshRenderers;
    
    private List<MeshFilter> meshFilters;

    private void Awake()
    {
        Setup();
    }

    private void Setup()
    {
        meshRenderers = new List<MeshRenderer>(GetComponentsInChildren<MeshRenderer>());
        meshFilters = new List<MeshFilter>(GetComponentsInChildren<MeshFilter>());
    }

    protected override void Hide()
    {
        meshRenderers.ForEach(renderer => renderer.enabled = false);
    }

    protected override void Show()
    {
        meshRenderers.ForEach(renderer => renderer.enabled = true);
    }

    private void OnDrawGizmosSelected()
    {
        // The list is null until Awake runs, and no gizmo is drawn if any filter lacks a mesh.
        if (meshFilters != null)
        {
            if (!meshFilters.Any(filter => filter.sharedMesh == null))
            {
                Gizmos.color = Color.blue;
                // Every mesh is drawn with its own object's position, rotation and scale.
                meshFilters.ForEach(filter => Gizmos.DrawWireMesh(filter.sharedMesh, filter.transform.position, filter.transform.rotation, filter.transform.lossyScale));
            }
        }
    }
}
