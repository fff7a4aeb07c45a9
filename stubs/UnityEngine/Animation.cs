// Stand-in for UnityEngine.Animation and AnimationClip (Unity engine): keep the clips; animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public class Animation : Behaviour
    {
        private List<string> _clipNames = new List<string>();
        private List<AnimationClip> _clips = new List<AnimationClip>();
        private AnimationClip _playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => _playing != null;

        public void RemoveClip(string clipName)
        {
            int index = _clipNames.IndexOf(clipName);
            if (index >= 0)
            {
                _clipNames.RemoveAt(index);
                _clips.RemoveAt(index);
            }
        }

        public AnimationClip GetClip(string name)
        {
            int index = _clipNames.IndexOf(name);
            return index >= 0 ? _clips[index] : null;
        }

        public bool Play()
        {
            _playing = clip;
            return clip != null;
        }

        public bool Play(string animation)
        {
            _playing = GetClip(animation);
            return _playing != null;
        }

        public void Stop() => _playing = null;

        public void Stop(string name) => _playing = null;

        public bool IsPlaying(string name) => _playing != null && GetClip(name) == _playing;

        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
    }
}
