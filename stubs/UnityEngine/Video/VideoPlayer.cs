// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip and their enums), not the real engine: no
// picture is decoded or drawn. A VideoPlayer plays over the frames like an AudioSource: from Update (sent by the
// Host each frame) its time goes on with the unscaled frame time and its frame follows (time × frame rate); at
// the end loopPointReached is fired and it starts over (isLooping) or stops. Prepare makes it ready on the next
// Update, where prepareCompleted is fired; Play before that is ready at once. A VideoClip is a name, a length
// and a frame rate (settable, for the host); a video from a url has nothing to read here, so it is taken as
// empty: it ends as soon as it plays.
namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane }
    public enum VideoAudioOutputMode { AudioSource = 1, Direct = 2 }
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        VideoClip() { }

        /// <summary>The length in seconds (settable here, for the host).</summary>
        public double length { get; set; }
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount { get { return (ulong)System.Math.Round(length * frameRate); } }

        /// <summary>A clip of this name, length and frame rate (host side; Unity's clips are imported assets).</summary>
        public static VideoClip Create(string name, double length, double frameRate = 30.0)
        {
            return new VideoClip { name = name, length = length, frameRate = frameRate };
        }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;

        VideoClip m_Clip;
        string m_Url;
        double m_Time;
        bool m_Playing, m_Preparing, m_Prepared;
        readonly System.Collections.Generic.Dictionary<ushort, AudioSource> m_AudioTargets = new System.Collections.Generic.Dictionary<ushort, AudioSource>();
        readonly System.Collections.Generic.Dictionary<ushort, bool> m_AudioTracks = new System.Collections.Generic.Dictionary<ushort, bool>();

        public bool playOnAwake = true;
        public bool isLooping;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public Camera targetCamera;
        public VideoSource source = VideoSource.VideoClip;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.Direct;
        public float playbackSpeed = 1f;

        /// <summary>Setting another clip (or url) stops the video and its preparation.</summary>
        public VideoClip clip { get { return m_Clip; } set { if (ReferenceEquals(value, m_Clip)) return; m_Clip = value; ClearPlayback(); } }
        public string url { get { return m_Url; } set { if (value == m_Url) return; m_Url = value; ClearPlayback(); } }

        VideoClip Current { get { return source == VideoSource.VideoClip ? m_Clip : null; } }
        bool HasContent { get { return source == VideoSource.VideoClip ? m_Clip != null : !string.IsNullOrEmpty(m_Url); } }

        public double length { get { return Current == null ? 0.0 : Current.length; } }
        public float frameRate { get { return Current == null ? 0f : (float)Current.frameRate; } }
        public ulong frameCount { get { return Current == null ? 0UL : Current.frameCount; } }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value < 0 ? 0 : value > length ? length : value; }
        }

        /// <summary>The index of the frame shown (time × frame rate).</summary>
        public long frame
        {
            get
            {
                if (frameCount == 0) return 0;
                long f = (long)System.Math.Floor(m_Time * frameRate);
                return f >= (long)frameCount ? (long)frameCount - 1 : f;
            }
            set { time = frameRate > 0f ? value / (double)frameRate : 0; }
        }

        public bool isPlaying { get { return m_Playing; } }

        public void EnableAudioTrack(ushort trackIndex, bool enabled) { m_AudioTracks[trackIndex] = enabled; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { m_AudioTargets[trackIndex] = source; }

        /// <summary>Readies the video; it is prepared, and prepareCompleted fired, on the next Update.</summary>
        public void Prepare()
        {
            if (m_Prepared || !HasContent) return;
            m_Preparing = true;
        }

        public void Play()
        {
            if (!HasContent) return;
            m_Prepared = true;
            m_Preparing = false;
            m_Playing = true;
        }

        public void Pause() { m_Playing = false; }

        public void Stop()
        {
            m_Playing = m_Preparing = m_Prepared = false;
            m_Time = 0;
        }

        void ClearPlayback()
        {
            m_Playing = m_Preparing = m_Prepared = false;
            m_Time = 0;
        }

        void OnEnable() { if (playOnAwake && HasContent) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                m_Prepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!m_Playing) return;
            m_Time += Time.unscaledDeltaTime * playbackSpeed;
            double len = length;
            if (m_Time >= len)
            {
                if (isLooping && len > 0) m_Time %= len;
                else { m_Time = len; m_Playing = false; }
                loopPointReached?.Invoke(this);
            }
        }
    }
}
