/*
 * Wraps a Unity Animator behind string-named states and parameters, adding play, cross-fade and
 * parameter accessors to IPlayableAnimator.
 */
using UnityEngine;
using System.Collections;

namespace MimeDex.EventSystem {
    public interface IAnimatorWrapper : IPlayableAnimator {
        bool IsPlaying(string animationName, int layer = 0);

        void Play(string animationName, int layer, float normalizedTime);

        void CrossFade(string animationName, float duration);


        /// <summary>
        /// Returns an IEnumerator, so it does its work only while iterated, for example by
        /// StartCoroutine.
        /// </summary>
        IEnumerator CrossFadeAndWait(string animationName, float duration);

        float GetFloat(string key);

        int GetInteger(string key);

        bool GetBool(string key);

        void SetFloat(string key, float value);

        void SetInteger(string key, int value);

        void SetTrigger(string key);

        void SetBool(string key, bool value);

        bool HasParameter(string key);

        UnityEngine.Animator Animator { get; }
    }
}
