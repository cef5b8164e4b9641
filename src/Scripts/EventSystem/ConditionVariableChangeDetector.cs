/*
 * Invokes OnChange whenever the condition's value differs from the previous frame's. The initial
 * value is read in Awake, so the starting value never fires, and a change reverted within the same
 * frame goes unnoticed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MimeDex.EventSystem {
	public class ConditionVariableChangeDetector : MonoBehaviour {

		[EventCondition (EvaluationTypes.Condition)]
		public string Condition;

		public UnityEvent OnChange;

		private ConditionParser.Expression parsedCondition;
		private int lastValue;

		private void Awake () {
			parsedCondition = ConditionParser.Parse (Condition);
			lastValue = parsedCondition.Evaluate ();
		}

		private void Update () {
			var currentValue = parsedCondition.Evaluate ();
			if (currentValue != lastValue) {
				OnChange.Invoke ();
				lastValue = currentValue;
			}
		}
	}
}
