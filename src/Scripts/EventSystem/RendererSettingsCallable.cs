/*
 * Sets the renderer's sorting layer by name, then yields once as a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (Renderer))]
	public class RendererSettingsCallable : MonoBehaviour, IEventCallable {
		private IEnumerator ChangeSortingOrder (string sortingLayerName) {
			GetComponent<Renderer> ().sortingLayerName = sortingLayerName;
			yield return 0;
		}
	}
}
