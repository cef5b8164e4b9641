/*
 * Forwards parameter reads, parameter writes and play requests to the Animator on the same
 * GameObject, behind the IAnimatorWrapper and IPlayableAnimator interfaces. The Animator is
 * fetched once in Awake, and every member then checks it for null. When it is missing, reads
 * return false or 0, writes and plays do nothing, and the wait methods return null instead of an
 * enumerator.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
	[RequireComponent (typeof (Animator))]
	public class AnimatorWrapper : MonoBehaviour, IAnimatorWrapper, IPlayableAnimator {

		public Animator Animator { get; private set; }

		/// <summary>
		/// Caches the Animator once. RequireComponent normally guarantees one exists, so the null
		/// checks below cover the case where it was removed or destroyed later.
		/// </summary>
		private void Awake () {
			Animator = GetComponent<Animator> ();
		}

		#region Tester methods

		public bool GetBool (string key) {
			return Animator != null && Animator.GetBool (key);
		}

		public float GetFloat (string key) {
			return (Animator != null) ? Animator.GetFloat (key) : 0;
		}

		public int GetInteger (string key) {
			return (Animator != null) ? Animator.GetInteger (key) : 0;
		}

		public bool HasParameter (string key) {
			return Animator != null && Animator.HasParameter (key);
		}

		public bool IsPlaying (string animationName, int layer = 0) {
			if (Animator != null) {
				return Animator.GetCurrentAnimatorStateInfo (layer).IsName (animationName);
			}
			return false;
		}

		#endregion

		#region Play methods

		public void Play (string animationName) {
			if (Animator == null) {
				return;
			}
			Animator.Play (animationName);
		}

		public void Play (string animationName, int layer, float normalizedTime) {
			if (Animator == null) {
				return;
			}
			Animator.Play (animationName, layer, normalizedTime);
		}

		public void CrossFade (string animationName, float duration) {
			if (Animator == null) {
				return;
			}
			Animator.CrossFade (animationName, duration);
		}
		#endregion

		#region Play and wait methods
		/// <summary>
		/// Returns null, not an enumerator, when there is no Animator, so callers must check the
		/// result before iterating it.
		/// </summary>
		public System.Collections.IEnumerator PlayAndWait (string animationName) {
			if (Animator == null) {
				return null;
			}
			return Animator.PlayAndWait (animationName);
		}

		/// <summary>
		/// Passes the duration to the PlayAndWait extension overload, so the wait covers the
		/// cross-fade.
		/// </summary>
		public System.Collections.IEnumerator CrossFadeAndWait (string animationName, float duration) {
			if (Animator == null) {
				return null;
			}
			return Animator.PlayAndWait (animationName, duration);
		}

		#endregion

		#region Setter methods
		public void ActivateBool (string key) {
			SetBool (key, true);
		}

		public void DeactivateBool (string key) {
			SetBool (key, false);
		}

		/// <summary>
		/// With no Animator, GetBool gives false and SetBool then returns early, so the toggle does
		/// nothing.
		/// </summary>
		public void ToggleBool (string key) {
			SetBool (key, !GetBool (key));
		}

		public void SetBool (string key, bool value) {
			if (Animator == null) {
				return;
			}
			Animator.SetBool (key, value);
		}

		public void SetFloat (string key, float value) {
			if (Animator == null) {
				return;
			}
			Animator.SetFloat (key, value);
		}

		public void SetInteger (string key, int value) {
			if (Animator == null) {
				return;
			}
			Animator.SetInteger (key, value);
		}

		public void SetTrigger (string key) {
			if (Animator == null) {
				return;
			}
			Animator.SetTrigger (key);
		}

		#endregion
	}
}
