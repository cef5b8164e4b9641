/*
 * Page attribute with Priority 2. It makes layer 0 of the interpreter's Animator show the state
 * named by the page's animation attribute, restarting that state only when it is neither current
 * nor next. Returns false only when the attribute is absent.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;
using MimeDex.EventSystem;

namespace MimeDex.EventSystem {
    public class PageAnimation : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 2;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var animation = page.Attributes["animation"];
            var animator = interpreter.animator.Animator;
            if (animation == null) {
                return false;
            }

            // If the state is already playing or being transitioned into, it is left alone so it
            // does not restart.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation.Value)) {
                return true;
            }

            if (animator.GetNextAnimatorStateInfo(0).IsName(animation.Value)) {
                return true;
            }

            // When evaluated in the frame the interpreter started, the state is played directly
            // instead of cross-faded.
            var sameFrame = interpreter.StartFrameCount == Time.frameCount;

            // An unknown state name logs a warning but still returns true.
            if (!animator.HasState(0, Animator.StringToHash(animation.Value))) {
                Debug.LogWarningFormat(interpreter, "No such animation \"{0}\"", animation.Value);
                return true;
            }

            if (page.Attributes["animationMix"] != null && !sameFrame) {
                // Only the presence of animationSeconds matters: with it, the animationMix value
                // is a duration in seconds; without it, the value is a fraction of the state's
                // length, as Unity's CrossFade expects.
                if (page.Attributes["animationSeconds"] != null) {
                    animator.CrossFadeInFixedTime(animation.Value, page.Attributes["animationMix"].Value.ToFloat());
                } else {
                    animator.CrossFade(animation.Value, page.Attributes["animationMix"].Value.ToFloat());    
                }
            } else {
                animator.Play(animation.Value, 0);
            }

            return true;
        }

        #endregion
    }
}
