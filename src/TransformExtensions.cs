/*
 * Reads and sets a transform's axes in world space, chosen by the Axis enum and including negated
 * directions; unknown enum values throw.
 */
using UnityEngine;


public static class TransformExtensions
{
	public static Vector3 Axis(this Transform transform, Axis axis)
	{
		switch (axis)
		{
			// global:: makes these names refer to the enum rather than this class's method named
			// Axis.
			case global::Axis.axisX:
				return transform.right;
			case global::Axis.axisY:
				return transform.up;
			case global::Axis.axisZ:
				return transform.forward;
			case global::Axis.negativeX:
				return -transform.right;
			case global::Axis.negativeY:
				return -transform.up;
			case global::Axis.negativeZ:
				return -transform.forward;
			default:
				throw new System.Exception("Axis not implemented: " + axis);
		}
	}

	public static void SetAxis(this Transform transform, Axis axis, Vector3 value)
	{
		switch (axis)
		{
			case global::Axis.axisX:
				transform.right = value;
				return;
			case global::Axis.axisY:
				transform.up = value;
				return;
			case global::Axis.axisZ:
				transform.forward = value;
				return;
			// Negative cases aim the positive axis opposite to value, so the named negative axis
			// ends up along value; setting any axis rotates the whole transform.
			case global::Axis.negativeX:
				transform.right = -value;
				return;
			case global::Axis.negativeY:
				transform.up = -value;
				return;
			case global::Axis.negativeZ:
				transform.forward = -value;
				return;
			default:
				throw new System.Exception("Axis not implemented: " + axis);
		}
	}
}
