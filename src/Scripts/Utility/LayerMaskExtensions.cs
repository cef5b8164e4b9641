/*
 * Tests whether a layer's bit is set in a LayerMask; layer 3, for example, tests bit value 8.
 */
using UnityEngine;

public static class LayerMaskExtensions {
	public static bool Contains(this LayerMask mask, int layer) {
		return (mask.value & (1 << layer)) != 0;
	}
}
