/*
 * Mirrors the camera's position, and whether it follows a subject, into condition-parser
 * variables, and can restore both. Start builds the bindings and, unless ApplyOnLoad is set
 * without the justLoaded teleport parameter, calls Apply. Apply moves the camera to the stored
 * coordinates and drops the follow subject when the stored flag is 0. While RunIf evaluates
 * non-zero, Update then writes the live position and follow state back every frame, so the
 * variables track the camera.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (CameraFollow))]
	public class CameraVariableStore : MonoBehaviour {

		[EventCondition (EvaluationTypes.Condition)]
		[SerializeField]
		protected string RunIf = "1";

		[EventCondition (EvaluationTypes.Condition)]
		[SerializeField]
		protected string XVariable;
		[EventCondition (EvaluationTypes.Condition)]
		[SerializeField]
		protected string YVariable;

		[EventCondition (EvaluationTypes.Condition)]
		[SerializeField]
		protected string ZVariable;

		[EventCondition (EvaluationTypes.Condition)]
		[SerializeField]
		protected string IsFollowingPlayer;

		[SerializeField]
		protected bool ApplyOnLoad;

		private CameraFollow cameraFollow;
		private ConditionParser.Expression runIfBinding;
		private AssignmentWrapper xVariableBinding;
		private AssignmentWrapper yVariableBinding;
		private AssignmentWrapper zVariableBinding;
		private ConditionParser.Literal isFollowingPlayerBinding;

		public bool IsRunning => runIfBinding.Evaluate () != 0;

		/// <summary>
		/// True when ApplyOnLoad is off, or when it is on and the teleport manager carries the
		/// justLoaded parameter.
		/// </summary>
		public bool CanApplyOnStart =>
			!ApplyOnLoad || TeleportManager.HasParam ("justLoaded");

		private void Start () {
			cameraFollow = GetComponent<CameraFollow> ();
			runIfBinding = ConditionParser.Parse (RunIf);
			xVariableBinding = new AssignmentWrapper (XVariable);
			yVariableBinding = new AssignmentWrapper (YVariable);
			zVariableBinding = new AssignmentWrapper (ZVariable);
			isFollowingPlayerBinding = new ConditionParser.Literal (IsFollowingPlayer);
			if (CanApplyOnStart) {
				Apply ();
			}
		}

		private void Apply () {
			if (!IsRunning) {
				return;
			}
			// Any axis without a bound variable keeps its current value as the default.
			transform.position = new Vector3 (
				xVariableBinding.GetOrDefault (transform.position.x),
				yVariableBinding.GetOrDefault (transform.position.y),
				zVariableBinding.GetOrDefault (transform.position.z)
			);
			if (isFollowingPlayerBinding.Evaluate () == 0) {
				CameraFollow.Instance.ResetSubject ();
			}
		}

		private void Update () {
			if (!IsRunning) {
				return;
			}
			xVariableBinding.Assign (transform.position.x);
			yVariableBinding.Assign (transform.position.y);
			zVariableBinding.Assign (transform.position.z);
			isFollowingPlayerBinding.Assign (cameraFollow.subject != null ? 1 : 0);
		}
	}
}
