/*
 * Turns game state changes into inspector-wired UnityEvents, one per state, while the component is
 * enabled.
 */
using MimeDex.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
namespace MimeDex.EventSystem {
	public class GameStateDispatcher : MonoBehaviour {

		public UnityEvent OnStateNone;
		public UnityEvent OnStateEvent;
		public UnityEvent OnStateMenu;
		public UnityEvent OnStateTeleporting;

		void OnEnable () {
			GameStateHandler.StateChanged += GameStateChanged;
		}

		void OnDisable () {
			GameStateHandler.StateChanged -= GameStateChanged;
		}

		private void GameStateChanged (GAMESTATES value, GAMESTATES oldValue) {
			// Switches on the handler's current State, not on the value argument; states other
			// than these four invoke nothing.
			switch (Global<GameStateHandler>.Instance.State) {
				case GAMESTATES.EVENT:
					OnStateEvent.Invoke ();
					break;
				case GAMESTATES.NONE:
					OnStateNone.Invoke ();
					break;
				case GAMESTATES.MENU:
					OnStateMenu.Invoke ();
					break;
				case GAMESTATES.TELEPORTING:
					OnStateTeleporting.Invoke ();
					break;
			}
		}
	}
}
