// Stand-in for the Unity engine (UnityEngine.Video: VideoClip, VideoPlayer): a clip is a length in seconds (set by the
// host); the player's time advances with Time.deltaTime while playing and it stops at the clip's end. Nothing is shown.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length;
    }

    public sealed class VideoPlayer : Behaviour
    {
        private VideoClip m_Clip;

        public VideoClip clip
        {
            get => m_Clip;
            set { if (!ReferenceEquals(m_Clip, value)) { Stop(); m_Clip = value; } }
        }

        public double time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        private void Update()
        {
            if (!isPlaying) return;
            if (clip == null) { isPlaying = false; return; }
            time += Time.deltaTime;
            if (time < clip.length) return;
            time = clip.length;
            isPlaying = false;
        }
    }
}
