/*
 * Binds a float to a condition-parser variable stored as an integer in hundredths, so 1.237 is
 * saved as 123 and read back as 1.23. A variable of "0" or one failing IsPresent gets no binding:
 * Assign is skipped and GetOrDefault returns the default.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	class AssignmentWrapper {
		private ConditionParser.Expression binding;

		internal AssignmentWrapper (string variable) {
			if (variable != "0" && variable.IsPresent ()) {
				binding = new ConditionParser.Literal (variable);
			}
		}

		internal float GetOrDefault (float defaultValue) {
			return (binding != null) ? (float) binding.Evaluate () / 100 : defaultValue;
		}

		internal void Assign (float value) {
			binding?.Assign ((int) (value * 100));
		}
	}
}
