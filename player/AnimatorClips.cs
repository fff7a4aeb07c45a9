using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Plays the part of an animator controller's clips, which are art that is not here: when a clip's trigger is set
    /// on the Animator of this GameObject or of its parent, whose model this is (or its state is played or a transition
    /// goes into it, or a bool parameter takes the value a transition into it waits for, or for the default state's
    /// clip each time the animator is enabled), it plays the clip's animation events in time (at the animator's speed
    /// while it is enabled, so a clip that an event pauses with speed 0 waits), sending each to the GameObject by name,
    /// with its string if it has one, as Unity does. A trigger's or a bool's clip may go into its state through the
    /// controller's transition; a clip that keys a content object's active state shows or hides it as it starts.
    /// </summary>
    public sealed class AnimatorClips : MonoBehaviour
    {
        [Serializable]
        public sealed class Clip
        {
            public string Trigger;
            public string State;
            public string Bool;
            public bool Value;
            public string Into;
            public float Transition;
            public List<float> Times = new List<float>();
            public List<string> Events = new List<string>();
            public List<string> Arguments = new List<string>();
            public GameObject Content;
            public bool Active;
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
                clip.Arguments.Add(null);
            }
            _clips.Add(clip);
            return this;
        }

        /// <summary>
        /// A clip started as the bool parameter takes the value: the animator goes into the clip's state (when one is
        /// named) through a transition of the seconds given; an event may pass a string.
        /// </summary>
        public AnimatorClips AddBool(string parameter, bool value, string state, float transition, params (float time, string method, string argument)[] events)
        {
            Clip clip = new Clip { Bool = parameter, Value = value, Into = state, Transition = transition };
            foreach ((float time, string method, string argument) in events)
            {
                clip.Times.Add(time);
                clip.Events.Add(method);
                clip.Arguments.Add(argument);
            }
            _clips.Add(clip);
            return this;
        }

        /// <summary>A clip started by the trigger, whose transition goes into the state in the seconds given.</summary>
        public AnimatorClips AddInto(string trigger, string state, float transition)
        {
            Add(trigger);
            _clips[_clips.Count - 1].Into = state;
            _clips[_clips.Count - 1].Transition = transition;
            return this;
        }

        /// <summary>A clip started when the code plays its state (Animator.Play).</summary>
        public AnimatorClips AddState(string state, params (float time, string method)[] events)
        {
            Add(null, events);
            _clips[_clips.Count - 1].State = state;
            return this;
        }

        /// <summary>A clip started by the trigger that shows or hides a content object as it starts (as a clip keys its active state), then plays its events.</summary>
        public AnimatorClips AddActive(string trigger, GameObject content, bool active, params (float time, string method)[] events)
        {
            Add(trigger, events);
            _clips[_clips.Count - 1].Content = content;
            _clips[_clips.Count - 1].Active = active;
            return this;
        }

        private string _playedState;

        private void Awake()
        {
            _animator = GetComponentInParent<Animator>();
        }

        private bool _animatorEnabled;
        private readonly List<Coroutine> _defaultClips = new List<Coroutine>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        /// <summary>The trigger clips playing now.</summary>
        private readonly HashSet<Clip> _playing = new HashSet<Clip>();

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
            // The bool parameters that changed since the last frame (the first frame takes them as they are).
            List<string> changed = new List<string>();
            foreach (Clip clip in _clips)
            {
                if (!string.IsNullOrEmpty(clip.Bool) && !changed.Contains(clip.Bool))
                {
                    bool value = _animator.GetBool(clip.Bool);
                    if (_bools.TryGetValue(clip.Bool, out bool before) && before != value)
                    {
                        changed.Add(clip.Bool);
                    }
                    _bools[clip.Bool] = value;
                }
            }
            // The state being entered: a transition's, else the current one.
            AnimatorStateInfo entered = _animator.IsInTransition(0) ? _animator.GetNextAnimatorStateInfo(0) : _animator.GetCurrentAnimatorStateInfo(0);
            // A state's clip plays again once the state is entered again (a cat meows each time).
            if (_playedState != null && !entered.IsName(_playedState))
            {
                _playedState = null;
            }
            foreach (Clip clip in _clips)
            {
                if (!string.IsNullOrEmpty(clip.Trigger) && _animator.GetBool(clip.Trigger))
                {
                    // The state is not entered again from itself: a trigger set while its clip plays is used up.
                    _animator.ResetTrigger(clip.Trigger);
                    if (_playing.Add(clip))
                    {
                        StartCoroutine(Play(clip));
                    }
                }
                else if (!string.IsNullOrEmpty(clip.Bool) && changed.Contains(clip.Bool) && _animator.GetBool(clip.Bool) == clip.Value)
                {
                    StartCoroutine(Play(clip));
                }
                else if (!string.IsNullOrEmpty(clip.State) && clip.State != _playedState && entered.IsName(clip.State))
                {
                    _playedState = clip.State;
                    StartCoroutine(Play(clip));
                }
            }
        }

        private IEnumerator Play(Clip clip)
        {
            if (!string.IsNullOrEmpty(clip.Into))
            {
                _animator.CrossFadeInFixedTime(clip.Into, clip.Transition, 0);
            }
            if (clip.Content != null)
            {
                clip.Content.SetActive(clip.Active);
            }
            float time = 0f;
            for (int i = 0; i < clip.Events.Count; i++)
            {
                while (time < clip.Times[i] || !_animator.enabled)
                {
                    yield return null;
                    time += (_animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * _animator.speed;
                }
                if (string.IsNullOrEmpty(clip.Arguments[i]))
                {
                    gameObject.SendMessage(clip.Events[i]);
                }
                else
                {
                    gameObject.SendMessage(clip.Events[i], clip.Arguments[i]);
                }
            }
            _playing.Remove(clip);
        }

        private void OnDisable()
        {
            // Deactivating the GameObject stops its clips.
            _playing.Clear();
        }
    }
}
