/*
 * Snaps a direction to the facings allowed by a direction type.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	public static class DirectionTypesExtension {
		public static Directions WithDirectionType (this Directions direction, CharacterMovementController.DirectionTypes type) {
			// With two directions, NorthWest, West and SouthWest give West, and everything else,
			// North and South included, gives East. With four, the diagonals go to the east or
			// west side while the four main directions pass through unchanged. Eight passes every
			// direction through.
			switch (type) {
				case CharacterMovementController.DirectionTypes.Directions2:
					if (direction == Directions.NorthWest || direction == Directions.West || direction == Directions.SouthWest) {
						return Directions.West;
					} else {
						return Directions.East;
					}
				case CharacterMovementController.DirectionTypes.Directions4:
					if (direction == Directions.NorthEast || direction == Directions.SouthEast) {
						return Directions.East;
					} else if (direction == Directions.SouthWest || direction == Directions.NorthWest) {
						return Directions.West;
					} else {
						return direction;
					}
				default:
					return direction;
			}
		}
	}
}
