/*
 * Converts vectors into 2, 4 or 8 facings by angle, and maps a direction to a counterpart by
 * integer arithmetic. Each ToDirection method moves the Atan2 angle into the 0 to 2π range. It
 * then tests the angle against equal sectors centred on the axes, with lower bounds inclusive.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	public static class DirectionsExtension {

		public static Directions Inverse (this Directions direction) {
			// Returns the direction whose integer value is the absolute difference from 10. For
			// example, 3 maps to 7 and 7 maps back to 3.
			return (Directions) Mathf.Abs (10 - (int) direction);
		}

		public static Directions ToDirection2 (this Vector2 direction) {
			// Convert rad angles into 360 angle (0-2PI)
			var angle = Mathf.Atan2 (direction.y, direction.x);
			// For example, (0, -1) gives -π/2, which is shifted to 3π/2. A zero vector gives 0 and
			// so reads as East.
			angle = (angle < 0) ? Mathf.PI * 2 + angle : angle;
			return Angle2Direction2 (angle);
		}

		public static Directions ToDirection4 (this Vector2 direction) {
			// Convert rad angles into 360 angle (0-2PI)
			var angle = Mathf.Atan2 (direction.y, direction.x);
			angle = (angle < 0) ? Mathf.PI * 2 + angle : angle;
			return Angle2Direction4 (angle);
		}

		public static Directions ToDirection8 (this Vector2 direction) {
			// Convert rad angles into 360 angle (0-2PI)
			var angle = Mathf.Atan2 (direction.y, direction.x);
			angle = (angle < 0) ? Mathf.PI * 2 + angle : angle;
			return Angle2Direction8 (angle);
		}

		private static Directions Angle2Direction2 (float angle) {
			var R = Mathf.PI / 2;

			// West
			if (angle >= R && angle < R * 3) {
				return Directions.West;
			}
			// East
			else {
				return Directions.East;
			}
		}

		private static Directions Angle2Direction4 (float angle) {
			var R = Mathf.PI / 4;

			// North
			if (angle >= R && angle < R * 3) {
				return Directions.North;
			}
			// West
			if (angle >= R * 3 && angle < R * 5) {
				return Directions.West;
			}
			// South
			if (angle >= R * 5 && angle < R * 7) {
				return Directions.South;
			}
			// East
			else {
				return Directions.East;
			}
		}

		private static Directions Angle2Direction8 (float angle) {
			var R = Mathf.PI / 8;

			// (N/NE)
			if (angle >= R && angle < R * 3) {
				return Directions.NorthEast;
			}
			// N
			if (angle >= R * 3 && angle < R * 5) {
				return Directions.North;
			}
			// (N/NW)
			if (angle >= R * 5 && angle < R * 7) {
				return Directions.NorthWest;
			}
			// W
			if (angle >= R * 7 && angle < R * 9) {
				return Directions.West;
			}
			// (S/SW)
			if (angle >= R * 9 && angle < R * 11) {
				return Directions.SouthWest;
			}
			// S
			if (angle >= R * 11 && angle < R * 13) {
				return Directions.South;
			}
			// (S/SE)
			if (angle >= R * 13 && angle < R * 15) {
				return Directions.SouthEast;
			}
			// E
			else {
				return Directions.East;
			}
		}
	}
}
