/*
 * Drives the required Animator through named calls: it applies preset layer weights, turns the
 * Animator on or off, and fires a trigger or flips a bool parameter. The transition calls then
 * wait until the layer 0 state changes. A caller therefore resumes only once the Animator has left
 * the state it was in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(Animator))]
public class AnimationCallable: MonoBehaviour, IEventCallable
{
    [System.Serializable]
    public class AnimationWeightOption
    {
        public string Name;
        public int LayerID;
        public float Weight;
    }

    public AnimationWeightOption[] AnimationWeights;

    Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    IEnumerator SetAnimationLayerWeight(string weightName)
    {
        // The first preset with a matching name wins. An unknown name logs and ends the coroutine
        // without touching the Animator.
        var op = AnimationWeights.FirstOrDefault(e => e.Name == weightName);

        if (op == null)
        {
            Debug.LogErrorFormat(this, "Weight option with name {0} not found", weightName);
            yield break;
        }

        animator.SetLayerWeight(op.LayerID, op.Weight);
        yield return 0;
    }

    [EventCallable("true", "false")]
    IEnumerator SetAnimationActive(string boolean)
    {
        // The comparison is exact and case-sensitive, so any string other than "true" disables the
        // Animator.
        animator.enabled = boolean == "true";
        yield return 0;
    }

    [EventCallable]
    IEnumerator AnimationTransitionTrigger(string name)
    {
        // The hash is taken before the trigger fires, so the wait below ends on the first frame
        // layer 0 reports a different state. If no transition happens, it keeps waiting.
        int currentAnimation = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;

        animator.SetTrigger(name);
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).fullPathHash != currentAnimation);
    }

    [EventCallable]
    IEnumerator AnimationTransitionToggle(string name)
    {
        // As with the trigger, the state hash is read before the bool flips, and the wait lasts
        // until layer 0 leaves that state.
        int currentAnimation = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;

        animator.SetBool(name, !animator.GetBool(name));
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).fullPathHash != currentAnimation);
    }
}
