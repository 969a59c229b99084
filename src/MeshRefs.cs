/*
 * Lazily caches copies of Unity's built-in primitive meshes, one per PrimitiveType, in a static
 * dictionary for the app's lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MeshRefs
{
	private static Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();

	public static Mesh GetPrimitive(PrimitiveType primitive)
	{
		if (!primitiveMeshes.ContainsKey(primitive)) return CreatePrimitive(primitive);
		return primitiveMeshes[primitive];
	}

	private static Mesh CreatePrimitive(PrimitiveType primitive)
	{
		var go = GameObject.CreatePrimitive(primitive);
		var mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// Copying before destroying the temporary object keeps a mesh that outlives it and can be
		// edited without touching the built-in asset.
		mesh = Object.Instantiate(mesh);
		Object.DestroyImmediate(go);
		primitiveMeshes.Add(primitive, mesh);
		return mesh;
	}
}
