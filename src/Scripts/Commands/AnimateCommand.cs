/*
 * Runs the "animate" command. The element text is resolved to an Animator, and the named state is
 * played or cross-faded on every layer that has it. A coroutine then waits for that state to
 * finish. Evaluate returns the coroutine for the evaluator to wait on, or null when async is
 * present. When autoidle is set, the completion callback plays a derived Idle state afterwards.
 * RunAnimation does the playing, while GetLayerFromAnimation and IsSwitchingAnimation feed the
 * waiting in WaitForAnimation.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class AnimateCommand : ICommand
    {
        public string Name { get { return "animate"; } }

        /**
         * <animate async?>Object</animate>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            // The text is first looked up as a parameter, and that result is then used as the
            // binding name. This puts one level of indirection between the script text and the
            // Animator.
            var target = evaluator.GetParameter<string>(node.InnerText);
            var animator = evaluator.GetBinding<Animator>(target, true);
            if (animator == null)
            {
                Debug.LogErrorFormat(evaluator.gameObject, "No Animator for \"{0}\"", target);
                return null;
            }
            // The name attribute has no fallback, so an element without it fails when Value is
            // read.
            var animationName = node.Attributes["name"].Value;
            // Omitting mix gives -1. Any negative mix makes RunAnimation use an instant Play
            // instead of a cross-fade, and makes WaitForAnimation skip the transition and mix
            // waits.
            var mixTime = node.Attributes["mix"] != null ? node.Attributes["mix"].Value.ToFloat() : -1.0f;
            var isFixedTime = node.Attributes["seconds"] != null;
            var waitMix = node.Attributes["waitmix"] != null;
            var isAsync = node.Attributes["async"] != null;
            
            // The state is requested before the waiting coroutine starts, so the coroutine's
            // checks refer to a play or cross-fade that has already been asked for.
            RunAnimationAndDebug(node, evaluator, animator, animationName, mixTime, isFixedTime);
            var coroutine = evaluator.StartCoroutine(WaitForAnimation(animator, animationName, mixTime, isFixedTime, waitMix, isAsync,
                () =>
                {
                    if (node.Attributes["autoidle"] != null)
                    {
                        var mixIdle = 0.25f;
                        if (node.Attributes["autoidle_mix"] != null)
                        {
                            mixIdle = node.Attributes["autoidle_mix"].Value.ToFloat(true);
                        }

                        // Split keeps at most three parts, and the last part becomes Idle. For
                        // example, "Hero_Walk" becomes "Hero_Idle", and "A_B_C_D" gives
                        // ["A","B","C_D"], which becomes "A_B_Idle". A name with no underscore
                        // becomes just "Idle". The idle blend defaults to 0.25 and is always
                        // treated as seconds.
                        var splits = animationName.Split(new[] {'_'}, 3);
                        splits[splits.Length-1] = "Idle";
                        RunAnimationAndDebug(node, evaluator, animator, string.Join("_", splits), mixIdle, true);
                    }
                }));
            // With async, the script goes on immediately while the coroutine, including any
            // autoidle follow-up, keeps running.
            return isAsync ? null : coroutine;
        }

        private static void RunAnimationAndDebug(XmlNode node, ICommandEvaluator evaluator, Animator animator, string animationName,
            float mixTime, bool isFixedTime)
        {
            // count is the number of layers the state was started on; zero only produces a
            // warning.
            int count = RunAnimation(animator, animationName, mixTime, isFixedTime);
            if (count == 0)
            {
                Debug.LogWarningFormat(evaluator.gameObject, "No such animation {0} for \"{1}\"", animationName,
                    node.InnerText);
            }
        }

        private static int RunAnimation(Animator animator, string animationName, float mixTime, bool isFixedTime)
        {
            int count = 0;
            // Every layer containing a state with this name hash is driven, so a state that exists
            // on two layers is started on both.
            for(int i=0;i<animator.layerCount;i++)
            {
                if (animator.HasState(i, Animator.StringToHash(animationName)))
                {
                    count++;
                    // With isFixedTime, the mix is a duration in seconds (CrossFadeInFixedTime).
                    // Otherwise it is a fraction of the state's length (CrossFade).
                    if (mixTime >= 0)
                    {
                        if (isFixedTime)
                            animator.CrossFadeInFixedTime(animationName, mixTime, i);
                        else
                            animator.CrossFade(animationName, mixTime, i);
                    }
                    else
                        animator.Play(animationName, i);
                }
            }
            return count;
        }

        IEnumerator WaitForAnimation(Animator animator, string animationName, float mixTime, 
            bool isFixedTime, bool waitmix, bool isAsync, Action onComplete)
        {
            // Only one layer is watched: the first that has the state, or layer 0 with a warning
            // when none has it.
            var layer = GetLayerFromAnimation(animator, animationName);
            var current = animator.GetCurrentAnimatorStateInfo(layer);
            // Without seconds, the mix is scaled by the length of the state currently reported on
            // the layer. For example, a mix of 0.5 on a 2 s state gives 1 s. A mix of -1 stays
            // negative after scaling.
            mixTime = isFixedTime ? mixTime : mixTime * current.length;

            // One frame passes first, so the Animator has processed the request before the
            // transition is checked.
            yield return 0;
            // When waitmix is set, the wait continues until the layer is no longer transitioning
            // into the target. Without it, a pending transition is only reported, and only for
            // non-async calls.
            if (mixTime > 0 && IsSwitchingAnimation(animator, animationName, layer))
            {
                if (waitmix)
                    yield return new WaitWhile(() => IsSwitchingAnimation(animator, animationName, layer));
                else if(!isAsync)
                    Debug.LogWarning("BUG: Animation potentially skipped " + animationName + "!");
            }

            //Fetch again, because these times may have changed
            current = animator.GetCurrentAnimatorStateInfo(layer);
            var start = Time.time;
            // The loop ends once the layer is in another state or the target's normalizedTime
            // reaches 1.
            while (current.IsName(animationName) && !(current.normalizedTime >= 1))
            {
                yield return 0;
                current = animator.GetCurrentAnimatorStateInfo(layer);
            }

            // If playback ended before the mix time passed, the rest is waited out. For example,
            // with a mix of 1 s and a state that finished after 0.4 s, it waits 0.6 s more.
            var diff = Time.time - start;
            if (diff < mixTime)
                yield return new WaitForSeconds(mixTime - diff);
            onComplete?.Invoke();
        }

        /// <summary>
        /// Scans layers in index order and returns the first whose state set contains the name's
        /// hash.
        /// </summary>
        private int GetLayerFromAnimation(Animator animator, string animationName)
        {
            for(int i=0;i<animator.layerCount;i++)
            {
                if (animator.HasState(i, Animator.StringToHash(animationName)))
                {
                    return i;
                }
            }
            Debug.LogWarningFormat(animator, "Animation \"{0}\" not found", animationName);
            return 0;
        }

        /// <summary>
        /// True only while the current state is a different one and the next (transition target)
        /// state is the named one. Once the target becomes current, this returns false.
        /// </summary>
        private bool IsSwitchingAnimation(Animator animator, string animationName, int layer)
        {
            if (!animator.GetCurrentAnimatorStateInfo(layer).IsName(animationName))
                return animator.GetNextAnimatorStateInfo(layer).IsName(animationName);
            return false;
        }
    }
}
