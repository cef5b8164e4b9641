/*
 * Each frame, picks the last listed entry whose condition evaluates above zero and uses its value
 * as the SpriteOrdering base. When no entry matches, the base is reset.
 */
using System;
using UnityEngine;
using System.Linq;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (SpriteOrdering))]
	public class ConditionalSpriteOrdering : MonoBehaviour {

		[Serializable]
		public class ConditionalBaseZ {
			[EventCondition (EvaluationTypes.Condition)]
			[SerializeField]
			protected string condition;
			[SerializeField]
			protected int value;

			public int Value => value;

			/// <summary>
			/// Parses the condition again on every access; a result of zero or below counts as not
			/// valid.
			/// </summary>
			public bool IsValid => ConditionParser.Parse (condition).Evaluate () > 0;
		}

		[SerializeField]
		protected ConditionalBaseZ[] conditionalBaseZs;

		private SpriteOrdering spriteOrdering;

		private void Awake () {
			spriteOrdering = GetComponent<SpriteOrdering> ();
		}

		private void Update () {
			var conditional = conditionalBaseZs.LastOrDefault (c => c.IsValid);
			if (conditional == null) {
				spriteOrdering.ResetBase ();
			} else {
				spriteOrdering.SetBase (conditional.Value);
			}
		}
	}
}
