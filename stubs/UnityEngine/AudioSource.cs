// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its settings and a play state; makes no sound.
namespace UnityEngine
{

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public float maxDistance { get; set; } = 500f;

        /// <summary>Set by Play, cleared by Stop or when a non-looping clip has run its length.</summary>
        public bool isPlaying => _playing && !_paused;

        /// <summary>Number of PlayOneShot calls, for checks; one-shots never change isPlaying.</summary>
        public int oneShotCount { get; private set; }

        public void Play()
        {
            _playing = true;
            _paused = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShotCount++;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        public void Pause()
        {
            if (_playing)
            {
                _paused = true;
            }
        }

        private void Update()
        {
            if (!_playing || _paused)
            {
                return;
            }
            time += Time.deltaTime * Mathf.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (time >= length)
            {
                if (loop && length > 0f)
                {
                    time %= length;
                }
                else if (!loop)
                {
                    _playing = false;
                    time = 0f;
                }
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
