/*
 * Turns a moving object's direction vector into a discrete facing. It shows that facing through
 * the animator's Direction, Running and Speed parameters and, optionally, by mirroring the x
 * scale. Each frame, Update passes IMovingObject.CurrentDirection through OnUpdateDirection, which
 * snaps it to 2, 4 or 8 directions and calls Flip. LateUpdate then records the speed, so a flip on
 * the following frames can tell whether movement has just begun. Event-callable coroutines let
 * scripted events freeze facing, toggle running and toggle mirroring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (IMovingObject))]
	public class CharacterMovementController : MonoBehaviour, IEventCallable, IDirectionHandler {

		public enum DirectionTypes {
			Directions2,
			Directions4,
			Directions8
		}

		// Editor variables
		public Directions CurrentDirection;
		public DirectionTypes Type = DirectionTypes.Directions8;

		/// <summary>
		/// Tracks which side the scale currently shows. It changes as soon as a flip is requested,
		/// while the scale change follows one or two frames later.
		/// </summary>
		public bool FacingLeft = true;

		[Tooltip ("Should flip the character using scale on opposite directions?")]
		public bool FlipOppositeDirections = true;
		public bool Running = false;

		/// <summary>
		/// Minimum vector length that changes facing. For example, (0.01, 0.01) has a length of
		/// about 0.014 and is ignored, so the last facing stays.
		/// </summary>
		public float DirectionChangeThreshold = 0.02f;

		// Private variables
		private bool animatorHasDirection = false;
		private bool animatorHasRunning = false;
		private bool animatorHasSpeed = false;
		private IAnimatorWrapper animator;
		private IMovingObject movingObject;
		private float previousSpeed;

		public bool IsFrozen { get; set; }

		public bool IsRunning {
			get { return Running; }
			// Also called from Awake, to push the inspector value to the animator and to OnRun or
			// OnWalk listeners. A message is sent on every set, even when the value is unchanged.
			set {
				Running = value;
				if (animatorHasRunning) {
					animator.SetBool ("Running", Running);
				} else if (Running) {
					Debug.LogWarningFormat (this, "Running is not available for {0}", gameObject.name);
				}
				if (Running) {
					SendMessage ("OnRun", SendMessageOptions.DontRequireReceiver);
				} else {
					SendMessage ("OnWalk", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Methods

		void Awake () {
			animator = CharacterAnimatorWrapper.GetWrapper (transform);
			movingObject = GetComponent<IMovingObject> ();
			if (animator != null) {
				animatorHasDirection = animator.HasParameter ("Direction");
				animatorHasRunning = animator.HasParameter ("Running");
				animatorHasSpeed = animator.HasParameter ("Speed");
			}
			IsRunning = Running;
		}

		void OnEnable () {
			if (animatorHasDirection) {
				animator.SetInteger ("Direction", (int) CurrentDirection);
			}
		}

		// Update is called once per frame
		void Update () {
			OnUpdateDirection (movingObject.CurrentDirection);
			UpdateSpeed ();
		}

		void LateUpdate () {
			previousSpeed = movingObject.ActualSpeed;
		}

		[EventCallable (new string[] { "true", "false" })]
		public IEnumerator SetDirectionFrozen (string frozen) {
			// Only the exact string true enables; any other text, including True, means false.
			IsFrozen = frozen == "true";
			yield return 0;
		}

		[EventCallable (new string[] { "true", "false" })]
		public IEnumerator SetRunning (string running) {
			IsRunning = running == "true";
			yield return 0;
		}

		[EventCallable (new string[] { "true", "false" })]
		public IEnumerator SetFlipOppositeDirections (string flip) {
			FlipOppositeDirections = flip == "true";
			yield return 0;
		}

		public void SetDirectionsNumber (int number) {
			switch (number) {
				case 2:
					Type = DirectionTypes.Directions2;
					break;
				case 4:
					Type = DirectionTypes.Directions4;
					break;
				case 8:
					Type = DirectionTypes.Directions8;
					break;
				default:
					throw new System.Exception (string.Format ("{0} not supported. Allowed values: 2, 4, 8", number));
			}
		}

		public static void Flip (Component target, Vector2 direction) {
			var controller = target.GetComponent<CharacterMovementController> ();
			if (controller) {
				controller.OnUpdateDirection (direction);
			} else {
				Debug.LogErrorFormat (target, "{0} could not flip", target.gameObject.name);
			}
		}

		public static void Flip (Component target, Directions direction) {
			var controller = target.GetComponent<CharacterMovementController> ();
			if (controller) {
				controller.Flip (direction);
			}
		}

		public void Flip (Directions direction) {
			// Snaps the direction to the current type first, so with two directions North becomes
			// East.
			CurrentDirection = direction.WithDirectionType (Type);
			var d = (int) CurrentDirection;
			if (FlipOppositeDirections) {
				// Facings whose integer value is a multiple of 3 turn right; all others turn left.
				if (d % 3 == 0) {
					FlipRight ();
				} else {
					FlipLeft ();
				}
			}
			if (animatorHasDirection) {
				animator.SetInteger ("Direction", d);
			}
		}

		public void OnUpdateDirection (Vector2 direction) {
			if (IsFrozen) {
				return;
			}
			if (direction.magnitude < DirectionChangeThreshold) {
				return;
			}
			switch (Type) {
				case DirectionTypes.Directions2:
					Flip (direction.ToDirection2 ());
					break;
				case DirectionTypes.Directions4:
					Flip (direction.ToDirection4 ());
					break;
				default:
					Flip (direction.ToDirection8 ());
					break;
			}
		}

		public void FlipLeft () {
			if (!FacingLeft) {
				FlipWithScale ();
			}
		}

		public void FlipRight () {
			if (FacingLeft) {
				FlipWithScale ();
			}
		}

		protected void FlipWithScale () {
			FacingLeft = !FacingLeft;
			StartCoroutine (FlipRoutine ());
		}

		IEnumerator FlipRoutine () {
			// If the object was at rest last frame and moves now, waits one extra frame before
			// mirroring.
			if (previousSpeed == 0 && movingObject != null && movingObject.ActualSpeed > 0) {
				yield return 0;
			}
			yield return 0;
			transform.localScale = Vector3.Scale (transform.localScale, new Vector3 (-1, 1, 1));
		}

		private void UpdateSpeed () {
			if (animatorHasSpeed) {
				animator.SetFloat ("Speed", movingObject.ActualSpeed);
			}
		}
	}
}
