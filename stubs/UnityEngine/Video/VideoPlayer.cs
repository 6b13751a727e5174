// Stands in for the Unity engine: UnityEngine.Video (no decoding; the player keeps its state and raises its events).
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    /// <summary>
    /// Nothing is decoded: Prepare succeeds at once with no audio track and no frames, and
    /// setting the frame counts as a completed seek.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] private VideoSource m_Source = VideoSource.VideoClip;
        [SerializeField] private string m_Url;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private RenderTexture m_TargetTexture;
        private long m_Frame = -1;

        public event EventHandler prepareCompleted;
        public event EventHandler seekCompleted;

        public VideoSource source { get => this.m_Source; set => this.m_Source = value; }

        /// <summary>
        /// A new url unloads the current video.
        /// </summary>
        public string url
        {
            get { return this.m_Url; }
            set
            {
                this.Stop();
                this.m_Url = value;
            }
        }

        public bool playOnAwake { get => this.m_PlayOnAwake; set => this.m_PlayOnAwake = value; }
        public RenderTexture targetTexture { get => this.m_TargetTexture; set => this.m_TargetTexture = value; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public long frame
        {
            get { return this.m_Frame; }
            set
            {
                this.m_Frame = value;
                this.seekCompleted?.Invoke(this);
            }
        }

        public ulong frameCount => 0;
        public float frameRate => 0f;
        public double length => 0d;
        public ushort audioTrackCount => 0;

        public void Prepare()
        {
            if (this.isPrepared)
            {
                return;
            }

            this.isPrepared = true;
            this.m_Frame = 0;
            this.prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            this.Prepare();
            this.isPlaying = true;
        }

        public void Pause()
        {
            this.Prepare();
            this.isPlaying = false;
        }

        public void Stop()
        {
            this.isPlaying = false;
            this.isPrepared = false;
            this.m_Frame = -1;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
        }
    }
}
