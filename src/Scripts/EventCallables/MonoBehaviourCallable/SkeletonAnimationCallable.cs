/*
 * Plays named Spine animation presets on the required SkeletonAnimation; each preset picks the
 * animation, track and looping. The coroutine returns after one frame without waiting for the
 * animation to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Spine.Unity;

[RequireComponent( typeof(SkeletonAnimation))]
public class SkeletonAnimationCallable : MonoBehaviour, IEventCallable
{
    [Serializable]
    public class AnimationSet
    {
        public string Name;
        [SpineAnimation]
        public string Animation;
        public int Track;
        public bool Loop;
    }

    [SerializeField]
    protected AnimationSet[] Animations;

    SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    IEnumerator PlayAnimation(string animationName)
    {
        var animation = Animations.FirstOrDefault(e => e.Name == animationName);

        if (animation == null)
        {
            // An unknown name logs with the object's name and ends without changing the skeleton.
            Debug.LogErrorFormat(this, "No such animation with name {0} in {1}", animationName, name);
            yield break;
        }

        // SetAnimation replaces whatever is playing on that track, and other tracks keep running.
        skeletonAnimation.AnimationState.SetAnimation(animation.Track, animation.Animation, animation.Loop);
        yield return 0;
    }
}
