/*
 * Controls this object's PlayableDirector by name. It can play and wait for the duration, jump to
 * a time, pause, stop, or stop while keeping the poses the timeline produced. For the last of
 * these, a nested IPropertyCollector is handed to each GameObject-bound track and records what
 * that track reports. The collectors are applied after the stop, so the objects keep the
 * timeline's results instead of snapping back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using System;

[RequireComponent(typeof(UnityEngine.Playables.PlayableDirector))]
public class TimelineCallable: MonoBehaviour, IEventCallable
{
    UnityEngine.Playables.PlayableDirector timeline;

    private void Awake()
    {
        timeline = GetComponent<UnityEngine.Playables.PlayableDirector>();
    }

	[EventCallable]
    IEnumerator PlayTimeline()
    {
        // Hold keeps the last frame's values after the end instead of resetting them. The wait
        // uses the duration in scaled time, so the caller resumes when playback is expected to
        // end.
        timeline.Play(timeline.playableAsset, DirectorWrapMode.Hold);

        yield return new WaitForSeconds((float) timeline.duration);
    }

	[EventCallable]
    IEnumerator TimelineGoToSecond(string position)
    {
        timeline.time = position.ToFloat();

        yield return 0;
    }

	[EventCallable]
	IEnumerator StopAndKeepTimeline()
    {
        var timelineAsset = timeline.playableAsset as UnityEngine.Timeline.TimelineAsset;
        var snapshot = new List<ItemSnapshotCollector>();

        // Gets all the animations involved in this timeline, then gets the current state of each animation
        // in order to apply it to the gameobject before stopping the timeline to prevent conflicting with other objects
        foreach (var track in timelineAsset.GetOutputTracks())
        {
            // The as-cast keeps only bindings that are GameObjects themselves. A track bound to a
            // component gives null here and is skipped.
            if (timeline.GetGenericBinding(track) as GameObject != null)
            {
                var itemSnapshot = new ItemSnapshotCollector();
                // Each track gets its own collector, so each snapshot holds that track's pushed
                // object and reported clip.
                track.GatherProperties(timeline, itemSnapshot);

                snapshot.Add(itemSnapshot);
            }
        }

        // stop the timeline
        timeline.Stop();

        // apply the current state of the animation(s)
        foreach (var item in snapshot)
        {
            item.Apply();
        }

        yield return 0;

        // apply the new state of the animator (because that's what makes it work)
        foreach (var item in snapshot)
        {
            item.Apply();
        }
    }


	[EventCallable]
    IEnumerator StopTimeline()
    {
        // wait for first frame
        yield return 0;

        // stop
		timeline.Stop();
    }

    [EventCallable]
    IEnumerator PauseTimeline()
    {
        yield return 0;
        // Speed 0 on the root playable freezes playback at its current time without calling Stop.
        // The graph therefore keeps its state, unlike in StopTimeline.
        timeline.playableGraph.GetRootPlayable(0).SetSpeed(0);
    }

    /// <summary>
    /// Keeps only the last GameObject pushed, its position at that moment, and the last clip given
    /// to AddFromClip. Every other callback only logs.
    /// </summary>
    class ItemSnapshotCollector : UnityEngine.Timeline.IPropertyCollector
    {
        public GameObject gameObject;
        public Vector3 position;
        public AnimationClip animationClip;

        public void AddFromClip(AnimationClip clip)
        {
            animationClip = clip;
        }

        public void AddFromClip(GameObject obj, AnimationClip clip)
        {
            animationClip = clip;
        }

        public void AddFromComponent(GameObject obj, Component component)
        {
            Debug.Log("ADD FROM COMPONENT {0} {1}".FormatWith(obj, component));
        }

        public void AddFromName<T>(string name) where T : Component
        {
            Debug.Log("ADD FROM NAME {0}, {1}".FormatWith(name, typeof(T)));
        }

        public void AddFromName(string name)
        {
            Debug.Log("ADD FROM NAME {0}".FormatWith(name));
        }

        public void AddFromName<T>(GameObject obj, string name) where T : Component
        {
            Debug.Log("ADD FROM NAME {0}, {1}, {2}".FormatWith(obj, name, typeof(T)));
        }

        public void AddFromName(GameObject obj, string name)
        {
            Debug.Log("ADD FROM NAME {0}, {1}".FormatWith(obj, name));
        }

        public void AddObjectProperties(UnityEngine.Object obj, AnimationClip clip)
        {
            Debug.Log("ADD OBJECT PROPERTIES {0}, {1}".FormatWith(obj, clip));
        }

        public void PopActiveGameObject()
        {
            // empty method
        }

        public void AddFromClips(IEnumerable<AnimationClip> clips)
        {
            foreach (var clip in clips)
            {
                Debug.Log("ADD FROM CLIPS {0}".FormatWith(clip));
            }
        }

        public void AddFromClips(GameObject obj, IEnumerable<AnimationClip> clips)
        {
            foreach (var clip in clips)
            {
                Debug.Log("ADD FROM CLIPS {0}, {1}".FormatWith(obj, clip));
            }
        }

        public void PushActiveGameObject(GameObject gameObject)
        {
            this.gameObject = gameObject;
            // The position is read during GatherProperties, just before Stop, so Apply restores
            // where the timeline had placed the object.
            position = gameObject.transform.position;
            Debug.Log("STORE Position " + gameObject.name + " to " + position);
        }

        public void Apply()
        {
            // Without a clip, the snapshot is position only.
            if (animationClip == null)
            {
                Debug.Log("Position " + gameObject.name + " to " + position);
                gameObject.transform.position = position;
                return;
			}

			if (animationClip.name == "Recorded")
			{
                // not yet implemented
                Debug.Log("FEATURE NOT IMPLEMENTED");
				return;
			}

			var animator = gameObject.GetComponent<Animator>();
			if (animator != null)
			{
				if (animator.HasState(0, Animator.StringToHash(animationClip.name)))
				{
					// Normalized time 1 starts the layer 0 state at its end, which is the clip's
					// final pose.
					animator.Play(animationClip.name, 0, 1);
					return;
				}
                else
                {
                    Debug.LogWarningFormat(gameObject, "NO SUCH STATE {0} in {1}", animationClip.name, gameObject.name);
                }
			}
			else
			{
				Debug.LogWarningFormat(gameObject, "NO SUCH ANIMATOR FOR {0}", animationClip.name);
			}
		}
    }
}
