// Stand-in for the Unity engine (UnityEngine.Timeline: TimelineAsset, TrackAsset, AnimationTrack, IPropertyCollector):
// a timeline is a duration (fixedDuration, set by the host) and a list of tracks (AddTrack); a track gathers only the
// GameObject the director binds it to.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public interface IPropertyCollector
    {
        void PushActiveGameObject(GameObject gameObject);
        void PopActiveGameObject();
        void AddFromClip(AnimationClip clip);
        void AddFromClips(IEnumerable<AnimationClip> clips);
        void AddFromName<T>(string name) where T : Component;
        void AddFromName(string name);
        void AddFromClip(GameObject obj, AnimationClip clip);
        void AddFromClips(GameObject obj, IEnumerable<AnimationClip> clips);
        void AddFromName<T>(GameObject obj, string name) where T : Component;
        void AddFromName(GameObject obj, string name);
        void AddFromComponent(GameObject obj, Component component);
        void AddObjectProperties(Object obj, AnimationClip clip);
    }

    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public double fixedDuration;

        /// <summary>
        /// Always fixedDuration here; Unity uses it only in FixedLength duration mode and otherwise
        /// ends at the last clip.
        /// </summary>
        public override double duration => fixedDuration;

        public void AddTrack(TrackAsset track) => tracks.Add(track);
        public IEnumerable<TrackAsset> GetOutputTracks() => tracks.ToArray();
    }

    public abstract class TrackAsset : PlayableAsset
    {
        /// <summary>
        /// Only pushes and pops the bound GameObject, while Unity's track also gathers properties
        /// from its clips.
        /// </summary>
        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
            Object binding = director.GetGenericBinding(this);
            GameObject target = binding as GameObject;
            if (target == null && binding is Component component && component != null) target = component.gameObject;
            if (target == null) return;
            driver.PushActiveGameObject(target);
            driver.PopActiveGameObject();
        }
    }

    public class AnimationTrack : TrackAsset
    {
    }
}
