using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Plays the part of an animator controller's clips, which are art that is not here: when a clip's trigger is set
    /// on the Animator of this GameObject (or its state is played, or for the default state's clip each time the
    /// animator is enabled), it plays the clip's animation events in time (at the animator's speed while it is enabled,
    /// so a clip that an event pauses with speed 0 waits), sending each to the GameObject by name as Unity does.
    /// </summary>
    public sealed class AnimatorClips : MonoBehaviour
    {
        [Serializable]
        public sealed class Clip
        {
            public string Trigger;
            public string State;
            public List<float> Times = new List<float>();
            public List<string> Events = new List<string>();
        }

        [SerializeField] private List<Clip> _clips = new List<Clip>();

        private Animator _animator;

        /// <summary>
        /// A clip started by the trigger (null: the default state's clip, played whenever the animator is enabled); each
        /// event is a time (seconds from the clip's start) and a method name.
        /// </summary>
        public AnimatorClips Add(string trigger, params (float time, string method)[] events)
        {
            Clip clip = new Clip { Trigger = trigger };
            foreach ((float time, string method) in events)
            {
                clip.Times.Add(time);
                clip.Events.Add(method);
            }
            _clips.Add(clip);
            return this;
        }

        /// <summary>A clip started when the code plays its state (Animator.Play).</summary>
        public AnimatorClips AddState(string state, params (float time, string method)[] events)
        {
            Add(null, events);
            _clips[_clips.Count - 1].State = state;
            return this;
        }

        private string _playedState;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private bool _animatorEnabled;
        private readonly List<Coroutine> _defaultClips = new List<Coroutine>();

        private void Update()
        {
            // The default state's clip plays again from its start each time the animator is enabled (from Start first).
            if (_animator.enabled && !_animatorEnabled)
            {
                foreach (Coroutine playing in _defaultClips)
                {
                    StopCoroutine(playing);
                }
                _defaultClips.Clear();
                foreach (Clip clip in _clips)
                {
                    if (string.IsNullOrEmpty(clip.Trigger) && string.IsNullOrEmpty(clip.State))
                    {
                        _defaultClips.Add(StartCoroutine(Play(clip)));
                    }
                }
            }
            _animatorEnabled = _animator.enabled;
            foreach (Clip clip in _clips)
            {
                if (!string.IsNullOrEmpty(clip.Trigger) && _animator.GetBool(clip.Trigger))
                {
                    _animator.ResetTrigger(clip.Trigger);
                    StartCoroutine(Play(clip));
                }
                else if (!string.IsNullOrEmpty(clip.State) && clip.State != _playedState && _animator.GetCurrentAnimatorStateInfo(0).IsName(clip.State))
                {
                    _playedState = clip.State;
                    StartCoroutine(Play(clip));
                }
            }
        }

        private IEnumerator Play(Clip clip)
        {
            float time = 0f;
            for (int i = 0; i < clip.Events.Count; i++)
            {
                while (time < clip.Times[i] || !_animator.enabled)
                {
                    yield return null;
                    time += (_animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * _animator.speed;
                }
                gameObject.SendMessage(clip.Events[i]);
            }
        }
    }
}
