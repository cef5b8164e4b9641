/*
 * Property attribute holding one Refs choice, SELF by default.
 */
using UnityEngine;

public class DraggablePoint : PropertyAttribute {
	public enum Refs { SELF, Global }

	public readonly Refs Reference;

	public DraggablePoint(Refs reference = Refs.SELF) {
		this.Reference = reference;
	}
}
