/*
 * When a collider on one of the chosen layers enters this trigger, the shared CameraFollow is
 * asked to take mapSize; when it leaves, the size is reset. Both calls pass 0 as the time
 * argument.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (Collider2D))]
	public class CameraSizeArea : MonoBehaviour {

		[DraggablePoint(DraggablePoint.Refs.SELF)]
		[SerializeField]
		protected Rect mapSize;

		[SerializeField]
		protected LayerMask layers;

		void OnTriggerEnter2D (Collider2D collision) {
			if (layers.Contains (collision.gameObject.layer)) {
				StartCoroutine (CameraFollow.Instance.SetSize (mapSize, 0f));
			}
		}

		private void OnTriggerExit2D (Collider2D collision) {
			if (layers.Contains (collision.gameObject.layer)) {
				StartCoroutine (CameraFollow.Instance.ResetSize (0f));
			}
		}
	}
}
