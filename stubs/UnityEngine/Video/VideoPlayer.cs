// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): prepares on the next frame; shows no picture.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private bool _preparing;
        private bool _prepared;

        public event EventHandler prepareCompleted;

        /// <summary>Prepares; prepareCompleted follows on the next frame.</summary>
        public void Prepare()
        {
            if (!_prepared)
            {
                _preparing = true;
            }
        }

        /// <summary>Playing an unprepared player prepares it, as in Unity; no frames are shown.</summary>
        public void Play()
        {
            Prepare();
        }

        /// <summary>Pausing an unprepared player prepares it, as in Unity; there is no playback to hold.</summary>
        public void Pause()
        {
            Prepare();
        }

        private void Update()
        {
            if (_preparing)
            {
                _preparing = false;
                _prepared = true;
                prepareCompleted?.Invoke(this);
            }
        }
    }
}
