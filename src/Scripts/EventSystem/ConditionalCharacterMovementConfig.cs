/*
 * Switches a CharacterMovementController between direction types and flip settings depending on
 * conditions. The conditions are checked once at start and again on every game state change, not
 * every frame.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MimeDex.EventSystem {
	[Serializable]
	public class CharacterMovementConfig {
		[EventCondition (EvaluationTypes.Condition)]
		public string condition;
		public CharacterMovementController.DirectionTypes type = CharacterMovementController.DirectionTypes.Directions8;
		public bool flipOppositeDirections = true;
	}

	[RequireComponent (typeof (CharacterMovementController))]
	public class ConditionalCharacterMovementConfig : MonoBehaviour {

		[SerializeField]
		protected CharacterMovementConfig[] configurations;

		private CharacterMovementConfig defaultConfiguration;
		private CharacterMovementController controller;
		private CharacterMovementConfig current;

		private IEnumerator Start () {
			controller = GetComponent<CharacterMovementController> ();
			// Snapshot of the controller's inspector settings, used whenever no configuration
			// matches.
			defaultConfiguration = new CharacterMovementConfig {
				flipOppositeDirections = controller.FlipOppositeDirections,
				type = controller.Type
			};
			current = defaultConfiguration;
			StateChanged (GAMESTATES.NONE, GAMESTATES.NONE);
			GameStateHandler.StateChanged += StateChanged;
			// After one frame, re-flips so the current facing is snapped to the chosen type.
			yield return 0;
			controller.Flip (controller.CurrentDirection);
		}

		private void OnDestroy () {
			// StateChanged is a static event, so removing the handler stops it from calling a
			// destroyed object.
			GameStateHandler.StateChanged -= StateChanged;
		}

		private void StateChanged (GAMESTATES value, GAMESTATES oldValue) {
			// The last matching entry wins, so more specific configurations belong later in the
			// list. Entries are compared by reference, and settings are applied only when the
			// chosen entry changes.
			var configuration = configurations.LastOrDefault (
									c => ConditionParser.ParseExpression (c.condition)
								) ?? defaultConfiguration;
			if (configuration != current) {
				current = configuration;
				controller.FlipOppositeDirections = configuration.flipOppositeDirections;
				controller.Type = configuration.type;
				controller.Flip (controller.CurrentDirection);
			}
		}
	}
}
