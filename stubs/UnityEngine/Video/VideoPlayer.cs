// Stand-in for UnityEngine.Video.VideoPlayer and VideoClip (Unity engine): prepares on the next frame, keeps a play state and a clock; shows no picture.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30.0;
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
        public string originalPath { get; set; } = "";
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        private bool _preparing;
        private bool _playing;
        private bool _paused;
        private bool _startedFired;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public string url { get; set; } = "";
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public double time { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public Texture texture => targetTexture;
        public double length => clip != null ? clip.length : 0.0;
        public long frame => (long)(time * (clip != null ? clip.frameRate : 30.0));
        public ulong frameCount => clip != null ? clip.frameCount : 0;

        /// <summary>Prepares; isPrepared and prepareCompleted follow on the next frame.</summary>
        public void Prepare()
        {
            if (!isPrepared)
            {
                _preparing = true;
            }
        }

        public void Play()
        {
            if (!isPrepared)
            {
                Prepare();
            }
            _playing = true;
            _paused = false;
        }

        public void Pause()
        {
            if (!isPrepared)
            {
                Prepare();
            }
            _playing = true;
            _paused = true;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _startedFired = false;
            isPrepared = false;
            _preparing = false;
            time = 0.0;
        }

        public void StepForward() => time += clip != null && clip.frameRate > 0 ? 1.0 / clip.frameRate : 0.0;

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
        }

        public void SetDirectAudioMute(ushort trackIndex, bool mute)
        {
        }

        private void Update()
        {
            if (_preparing)
            {
                _preparing = false;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!isPrepared || !_playing || _paused)
            {
                return;
            }
            if (!_startedFired)
            {
                _startedFired = true;
                started?.Invoke(this);
            }
            time += Time.deltaTime * playbackSpeed;
            if (length > 0.0 && time >= length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping)
                {
                    time %= length;
                }
                else
                {
                    _playing = false;
                    time = length;
                }
            }
        }
    }
}
