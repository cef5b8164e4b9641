/*
 * Starts an animator state, by cross-fade when a duration is given and at once otherwise, and
 * returns a coroutine that waits on layer 0 for the state to finish.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public static class AnimatorExtensions {
	public static bool HasParameter(this Animator animator, string name) {
		return animator.parameters.Any(e => e.name == name);
	}

	public static IEnumerator PlayAndWait(this Animator animator, string animationName, float crossFadeDuration = 0) {
		if (crossFadeDuration > 0)
			animator.CrossFade(animationName, crossFadeDuration);
		else
			animator.Play(animationName);
		return WaitForState(animator, animationName);
	}

	private static IEnumerator WaitForState(Animator animator, string animationName) {
		// A state name that layer 0 does not have ends the wait at once.
		if (!animator.HasState(0, Animator.StringToHash(animationName)))
			yield break;
		var entered = false;
		// Keeps waiting until the state is entered. It then ends after one full play
		// (normalizedTime 1), when the animator leaves the state, or when the animator is
		// destroyed.
		while (animator != null) {
			var info = animator.GetCurrentAnimatorStateInfo(0);
			if (info.IsName(animationName)) {
				entered = true;
				if (info.normalizedTime >= 1)
					yield break;
			} else if (entered) {
				yield break;
			}
			yield return null;
		}
	}
}
