using UnityEngine;

namespace MimeDex.EventSystem {
	public static class DirectionTypesExtension {
		public static Directions WithDirectionType (this Directions direction, CharacterMovementController.DirectionTypes type) {
			var d = (int) direction;
			switch (type) {
				case CharacterMovementController.DirectionTypes.Directions2:
					if (d == (int) Directions.NorthWest || d == (int) Directions.West || d == (int) Directions.SouthWest) {
						return Directions.West;
					} else {
						return Directions.East;
					}
				case CharacterMovementController.DirectionTypes.Directions4:
					if (d == (int) Directions.NorthEast || d == (int) Directions.SouthEast) {
						return Directions.East;
					} else if (d == (int) Directions.SouthWest || d == (int) Directions.NorthWest) {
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
