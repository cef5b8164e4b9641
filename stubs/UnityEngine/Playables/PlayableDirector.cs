// Stand-in for the Unity engine (UnityEngine.Playables: PlayableDirector, PlayableAsset, PlayableGraph, Playable,
// IPlayable, PlayableExtensions, DirectorWrapMode): a director plays an asset of a given duration, its time advancing
// with Time.deltaTime times the speed of its root playable; no tracks are evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0;
    }

    public interface IPlayable
    {
    }

    public struct Playable : IPlayable
    {
        internal PlayableDirector director;
    }

    public struct PlayableGraph
    {
        internal PlayableDirector director;

        /// <summary>
        /// The index is ignored, so every root playable stands for the director itself and SetSpeed
        /// on it changes the director's speed, unlike Unity, where the index picks one of the
        /// graph's root playables.
        /// </summary>
        public Playable GetRootPlayable(int index) => new Playable { director = director };
    }

    public static class PlayableExtensions
    {
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable
        {
            if (playable is Playable p && p.director != null) p.director.speed = value;
        }
    }

    public class PlayableDirector : Behaviour
    {
        private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        private DirectorWrapMode wrapMode = DirectorWrapMode.Hold;
        private PlayableAsset asset;
        private bool playing;
        internal double speed = 1;

        // another asset stops the director
        public PlayableAsset playableAsset { get => asset; set { if (!ReferenceEquals(asset, value)) { Stop(); asset = value; } } }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public PlayableGraph playableGraph => new PlayableGraph { director = this };

        public void Play() => playing = true;

        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            playableAsset = asset;
            wrapMode = mode;
            Play();
        }

        public void Stop()
        {
            playing = false;
            time = 0;
            speed = 1;
        }

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
        public Object GetGenericBinding(Object key) => key != null && bindings.TryGetValue(key, out var value) ? value : null;

        private void Update()
        {
            if (!playing || playableAsset == null) return;
            time += Time.deltaTime * speed;
            double end = duration;
            if (time < end) return;
            if (wrapMode == DirectorWrapMode.Hold) time = end;
            else if (wrapMode == DirectorWrapMode.Loop && end > 0) time %= end;
            else Stop();
        }
    }
}
