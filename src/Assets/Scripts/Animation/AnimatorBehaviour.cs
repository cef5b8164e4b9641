/*
 * Forwards PlayAndWait to the Animator extension on the same object, caching that Animator in
 * Awake, so calls must come after Awake.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[Obsolete("AnimatorBehavior is deprecated, use AnimatorWrapper instead")]
public class AnimatorBehaviour : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public IEnumerator PlayAndWait(string animationName)
        => animator.PlayAndWait(animationName);
}
