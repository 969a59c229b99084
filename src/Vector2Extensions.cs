using UnityEngine;

public static class Vector2Extensions
{
	/// <summary>
	/// Translates the coordinates from 2D to 3D.
	/// </summary>
	public static Vector3 To3D(this Vector2 value)
	{
		// Maps onto the ground plane: y becomes z at height 0, so (2, 5) gives (2, 0, 5).
		return new Vector3(value.x, 0, value.y);
	}
	
	/// <summary>
	/// Translates the coordinates from 2D Integer to 3D.
	/// </summary>
	public static Vector3 To3D(this Vector2Int value)
	{
		return new Vector3(value.x, 0, value.y);
	}
}
