/*
 * Turns the character to face Target whenever its MapEvent is not moving it.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (CharacterMovementController))]
	public class LookAtObject : MonoBehaviour {

		public GameObject Target;

		private CharacterMovementController movementController;

		private MapEvent mapEvent;

		private void Start () {
			movementController = GetComponent<CharacterMovementController> ();
			mapEvent = GetComponent<MapEvent> ();
		}

		void Update () {
			// While moving, movement drives facing. When idle, the offset to Target goes through
			// OnUpdateDirection, so freezing and the change threshold still apply.
			if (mapEvent.CurrentDirection.sqrMagnitude > 0) {
				return;
			}
			var direction = Target.transform.position - transform.position;
			movementController.OnUpdateDirection (direction);
		}
	}
}
