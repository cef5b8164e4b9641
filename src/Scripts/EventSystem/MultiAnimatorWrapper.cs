/*
 * Drives several Animators as one: every write and play call is repeated on each animator in
 * Animators, while reads and parameter checks consult only the first. The wait methods and
 * SetTriggerAllAnimations are marked event-callable, so scripted events can call them.
 */
using System.Collections;
using UnityEngine;

namespace MimeDex.EventSystem {
	public class MultiAnimatorWrapper : MonoBehaviour, IAnimatorWrapper, IPlayableAnimator, IEventCallable {

		[SerializeField]
		protected Animator[] Animators;
		/// <summary>
		/// Reads through this property need at least one entry in Animators.
		/// </summary>
		public Animator Animator {
			get { return Animators[0]; }
		}
		#region Tester methods

		public bool GetBool (string key) {
			return Animator.GetBool (key);
		}

		public float GetFloat (string key) {
			return Animator.GetFloat (key);
		}

		public int GetInteger (string key) {
			return Animator.GetInteger (key);
		}

		public bool HasParameter (string key) {
			return Animator.HasParameter (key);
		}

		public bool IsPlaying (string animationName, int layer = 0) {
			// Returns false when Animators is empty; otherwise only the first animator's state on
			// the given layer is checked.
			if (Animators.Length == 0) {
				return false;
			}
			return Animators[0].GetCurrentAnimatorStateInfo (layer).IsName (animationName);
		}

		#endregion

		#region Play methods

		public void Play (string animationName) {
			foreach (var animator in Animators) {
				animator.Play (animationName);
			}
		}

		public void Play (string animationName, int layer, float normalizedTime) {
			foreach (var animator in Animators) {
				animator.Play (animationName, layer, normalizedTime);
			}
		}

		public void CrossFade (string animationName, float duration) {
			foreach (var animator in Animators) {
				animator.CrossFade (animationName, duration);
			}
		}
		#endregion

		#region Play and wait methods
		[EventCallable]
		public IEnumerator PlayAndWait (string animationName) {
			// Calls PlayAndWait on every animator but returns only the last one's enumerator, or
			// null when the array is empty. A caller yielding it therefore follows only the last
			// animator.
			IEnumerator e = null;
			foreach (var animator in Animators) {
				e = animator.PlayAndWait (animationName);
			}
			return e;
		}

		[EventCallable]
		public IEnumerator CrossFadeAndWait (string animationName, float duration) {
			IEnumerator e = null;
			foreach (var animator in Animators) {
				e = animator.PlayAndWait (animationName, duration);
			}
			return e;
		}

		#endregion

		[EventCallable]
		public IEnumerator SetTriggerAllAnimations (string triggerName) {
			// Wraps SetTrigger as a coroutine that yields once, so events can call it.
			SetTrigger (triggerName);
			yield return 0;
		}

		#region Setter methods

		public void SetBool (string key, bool value) {
			foreach (var animator in Animators) {
				animator.SetBool (key, value);
			}
		}

		public void SetFloat (string key, float value) {
			foreach (var animator in Animators) {
				animator.SetFloat (key, value);
			}
		}

		public void SetInteger (string key, int value) {
			foreach (var animator in Animators) {
				animator.SetInteger (key, value);
			}
		}

		public void SetTrigger (string key) {
			foreach (var animator in Animators) {
				animator.SetTrigger (key);
			}
		}

		#endregion
	}
}
