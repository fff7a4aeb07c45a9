// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its settings and a play state; makes no sound.
using UnityEngine.Audio;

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
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;
        public float spread { get; set; }

        /// <summary>Set by Play, cleared by Stop or when a non-looping clip has run its length.</summary>
        public bool isPlaying => _playing && !_paused;

        /// <summary>Number of PlayOneShot calls, for checks; one-shots never change isPlaying.</summary>
        public int oneShotCount { get; private set; }

        public AudioClip lastOneShotClip { get; private set; }

        public void Play()
        {
            _playing = true;
            _paused = false;
            time = 0f;
        }

        public void Play(ulong delay) => Play();

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShotCount++;
            lastOneShotClip = clip;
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
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
