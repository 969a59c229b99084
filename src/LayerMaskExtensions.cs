using UnityEngine;

public static class LayerMaskExtensions
{
	public static bool Contains(this LayerMask layerMask, int layer)
	{
		// OR-ing in the layer's bit leaves the mask unchanged only if that bit is already set;
		// layer 3 tests bit value 8.
		return layerMask == (layerMask | (1 << layer));
	}
}
