/*
 * Parses and evaluates a condition string and discards the result, so only side effects of the
 * evaluation matter.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	public class ConditionEvaluator : MonoBehaviour {
		public void Evaluate (string condition) {
			ConditionParser.Parse (condition).Evaluate ();
		}
	}
}
