// Stand-in for UnityEngine.Animator (Unity engine): keeps its float, bool and trigger parameters (integer ones are only
// declared: nothing reads them), layer weights and the last played state (a cross-fade is a transition that lasts its
// time); animates nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    /// <summary>
    /// Only UnscaledTime is named here; Unity also names Normal (0), the value a new animator
    /// starts with.
    /// </summary>
    public enum AnimatorUpdateMode
    {
        UnscaledTime = 2
    }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash => Animator.StringToHash(name);
    }

    /// <summary>What an animator controller asset declares: layers, parameters and states (all optional).</summary>
    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Unity's class has none of these lists; here they say what a controller declares, and the
        /// runtimeAnimatorController setter and HasState read them.
        /// </summary>
        public List<string> layerNames = new List<string> { "Base Layer" };
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<string> stateNames = new List<string>();
    }

    public struct AnimatorStateInfo
    {
        private readonly string _layerName;
        private readonly string _stateName;

        internal AnimatorStateInfo(string layerName, string stateName, float normalizedTime)
        {
            _layerName = layerName ?? "";
            _stateName = stateName ?? "";
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public int fullPathHash => Animator.StringToHash((_layerName ?? "") + "." + (_stateName ?? ""));

        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(_stateName) || name == null)
            {
                return false;
            }
            return name == _stateName || name == _layerName + "." + _stateName;
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> s_hashNames = new Dictionary<int, string>();

        private State _state;
        private RuntimeAnimatorController _controller;

        /// <summary>
        /// Runtime state, owned by one animator. Instantiate copies fields shallowly for engine types, so a clone
        /// that finds another animator's state takes a copy of it on first use.
        /// </summary>
        private sealed class State
        {
            public Animator Owner;
            public Dictionary<int, AnimatorControllerParameter> Parameters = new Dictionary<int, AnimatorControllerParameter>();
            public List<AnimatorControllerParameter> ParameterOrder = new List<AnimatorControllerParameter>();
            public Dictionary<int, float> Floats = new Dictionary<int, float>();
            public Dictionary<int, bool> Bools = new Dictionary<int, bool>();
            public List<string> LayerNames = new List<string> { "Base Layer" };
            public List<float> LayerWeights = new List<float> { 1f };
            public Dictionary<int, string> CurrentStates = new Dictionary<int, string>();
            public Dictionary<int, float> CurrentTimes = new Dictionary<int, float>();
            public Dictionary<int, string> NextStates = new Dictionary<int, string>();
            public Dictionary<int, float> TransitionEnds = new Dictionary<int, float>();

            public State CopyFor(Animator owner)
            {
                var copy = new State { Owner = owner };
                foreach (var p in ParameterOrder)
                {
                    var q = new AnimatorControllerParameter { name = p.name, type = p.type, defaultBool = p.defaultBool, defaultFloat = p.defaultFloat, defaultInt = p.defaultInt };
                    copy.ParameterOrder.Add(q);
                    copy.Parameters[q.nameHash] = q;
                }
                copy.Floats = new Dictionary<int, float>(Floats);
                copy.Bools = new Dictionary<int, bool>(Bools);
                copy.LayerNames = new List<string>(LayerNames);
                copy.LayerWeights = new List<float>(LayerWeights);
                copy.CurrentStates = new Dictionary<int, string>(CurrentStates);
                copy.CurrentTimes = new Dictionary<int, float>(CurrentTimes);
                copy.NextStates = new Dictionary<int, string>(NextStates);
                copy.TransitionEnds = new Dictionary<int, float>(TransitionEnds);
                return copy;
            }
        }

        private State S
        {
            get
            {
                if (_state == null)
                {
                    _state = new State { Owner = this };
                }
                else if (!ReferenceEquals(_state.Owner, this))
                {
                    _state = _state.CopyFor(this);
                }
                return _state;
            }
        }

        private Dictionary<int, AnimatorControllerParameter> _parameters => S.Parameters;
        private List<AnimatorControllerParameter> _parameterOrder => S.ParameterOrder;
        private Dictionary<int, float> _floats => S.Floats;
        private Dictionary<int, bool> _bools => S.Bools;
        private List<string> _layerNames => S.LayerNames;
        private List<float> _layerWeights => S.LayerWeights;
        private Dictionary<int, string> _currentStates => S.CurrentStates;
        private Dictionary<int, float> _currentTimes => S.CurrentTimes;
        private Dictionary<int, string> _nextStates => S.NextStates;
        private Dictionary<int, float> _transitionEnds => S.TransitionEnds;

        /// <summary>
        /// Stored only: normalizedTime never advances in this stub, while Unity moves a playing
        /// state along each frame.
        /// </summary>
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set
            {
                // Unlike Unity, where the assigned controller supplies the parameters and layers,
                // earlier ones stay here; missing layers are added with weight 0 and missing
                // parameters declared.
                _controller = value;
                if (value == null)
                {
                    return;
                }
                foreach (var layer in value.layerNames)
                {
                    if (!_layerNames.Contains(layer))
                    {
                        _layerNames.Add(layer);
                        _layerWeights.Add(0f);
                    }
                }
                foreach (var parameter in value.parameters)
                {
                    Declare(parameter.name, parameter.type);
                }
            }
        }

        public AnimatorControllerParameter[] parameters => _parameterOrder.ToArray();

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-16 code units: stable across runs, like Unity's hash.
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash ^= c;
                    hash *= 16777619;
                }
                int result = (int)hash;
                lock (s_hashNames)
                {
                    s_hashNames[result] = name ?? "";
                }
                return result;
            }
        }

        private static string NameOf(int hash)
        {
            lock (s_hashNames)
            {
                return s_hashNames.TryGetValue(hash, out var name) ? name : hash.ToString();
            }
        }

        /// <summary>
        /// Setting a name nothing declared adds it as a new parameter; Unity logs that the
        /// parameter does not exist and changes nothing.
        /// </summary>
        private AnimatorControllerParameter Declare(string name, AnimatorControllerParameterType type)
        {
            int hash = StringToHash(name);
            if (!_parameters.TryGetValue(hash, out var parameter))
            {
                parameter = new AnimatorControllerParameter { name = name, type = type };
                _parameters[hash] = parameter;
                _parameterOrder.Add(parameter);
            }
            return parameter;
        }

        public void SetFloat(string name, float value) => SetFloat(Declare(name, AnimatorControllerParameterType.Float).nameHash, value);
        public void SetFloat(int id, float value) { EnsureDeclared(id, AnimatorControllerParameterType.Float); _floats[id] = value; }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;

        public void SetInteger(string name, int value) => SetInteger(Declare(name, AnimatorControllerParameterType.Int).nameHash, value);
        /// <summary>
        /// The value is dropped and there is no GetInteger; Unity keeps the value.
        /// </summary>
        public void SetInteger(int id, int value) => EnsureDeclared(id, AnimatorControllerParameterType.Int);

        public void SetBool(string name, bool value) => SetBool(Declare(name, AnimatorControllerParameterType.Bool).nameHash, value);
        public void SetBool(int id, bool value) { EnsureDeclared(id, AnimatorControllerParameterType.Bool); _bools[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) && v;

        public void SetTrigger(string name) => SetTrigger(Declare(name, AnimatorControllerParameterType.Trigger).nameHash);
        public void SetTrigger(int id) { EnsureDeclared(id, AnimatorControllerParameterType.Trigger); _bools[id] = true; }
        public void ResetTrigger(string name) => ResetTrigger(Declare(name, AnimatorControllerParameterType.Trigger).nameHash);
        public void ResetTrigger(int id) { EnsureDeclared(id, AnimatorControllerParameterType.Trigger); _bools[id] = false; }

        private void EnsureDeclared(int id, AnimatorControllerParameterType type)
        {
            if (!_parameters.ContainsKey(id))
            {
                Declare(NameOf(id), type);
            }
        }

        /// <summary>
        /// An unknown name adds a layer with weight 0 and returns its index; Unity returns -1.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            int index = _layerNames.IndexOf(layerName);
            if (index < 0)
            {
                _layerNames.Add(layerName);
                _layerWeights.Add(0f);
                index = _layerNames.Count - 1;
            }
            return index;
        }

        public string GetLayerName(int layerIndex) => layerIndex >= 0 && layerIndex < _layerNames.Count ? _layerNames[layerIndex] : "";

        public float GetLayerWeight(int layerIndex) => layerIndex >= 0 && layerIndex < _layerWeights.Count ? _layerWeights[layerIndex] : 0f;

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0 && layerIndex < _layerWeights.Count)
            {
                _layerWeights[layerIndex] = weight;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>
        /// Any name is accepted, and layer -1 means layer 0; Unity warns on an unknown state and
        /// with -1 plays the first state of that name.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int layerIndex = layer < 0 ? 0 : layer;
            _nextStates.Remove(layerIndex);
            _currentStates[layerIndex] = StateOnLayer(stateName, layerIndex);
            _currentTimes[layerIndex] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        private string StateOnLayer(string stateName, int layerIndex)
        {
            string state = stateName ?? "";
            string prefix = GetLayerName(layerIndex) + ".";
            return state.StartsWith(prefix, StringComparison.Ordinal) ? state.Substring(prefix.Length) : state;
        }

        /// <summary>
        /// Only names hashed earlier in this process map back; any other hash becomes a state named
        /// by its decimal digits.
        /// </summary>
        public void Play(int stateNameHash) => Play(NameOf(stateNameHash));
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(NameOf(stateNameHash), layer, normalizedTime);

        public void PlayInFixedTime(string stateName) => Play(stateName);

        // A state's clip lasts a second here, so a transition's normalized duration is its time in seconds.
        public void CrossFade(string stateName, float normalizedTransitionDuration) => CrossFadeInFixedTime(stateName, normalizedTransitionDuration, -1);

        /// <summary>A transition into the state: the current state stays (and IsInTransition holds) for the seconds given.</summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer)
        {
            int layerIndex = layer < 0 ? 0 : layer;
            _nextStates[layerIndex] = StateOnLayer(stateName, layerIndex);
            _transitionEnds[layerIndex] = Now + fixedTransitionDuration;
        }

        private float Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        /// <summary>A transition whose time is over has reached its state.</summary>
        private void EndTransition(int layerIndex)
        {
            if (_nextStates.TryGetValue(layerIndex, out var next) && Now >= _transitionEnds[layerIndex])
            {
                _nextStates.Remove(layerIndex);
                _currentStates[layerIndex] = next;
                _currentTimes[layerIndex] = 0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EndTransition(layerIndex);
            _currentStates.TryGetValue(layerIndex, out var state);
            _currentTimes.TryGetValue(layerIndex, out var time);
            return new AnimatorStateInfo(GetLayerName(layerIndex), state, time);
        }

        /// <summary>The state a transition goes into (no state when none is under way).</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            EndTransition(layerIndex);
            _nextStates.TryGetValue(layerIndex, out var state);
            return new AnimatorStateInfo(GetLayerName(layerIndex), state, 0f);
        }

        public bool IsInTransition(int layerIndex)
        {
            EndTransition(layerIndex);
            return _nextStates.ContainsKey(layerIndex);
        }

        /// <summary>
        /// The playing state counts even if no controller lists it, and the controller's names
        /// match on every layer alike; Unity checks that layer's states.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            string layerName = GetLayerName(layerIndex);
            if (_currentStates.TryGetValue(layerIndex, out var current)
                && (StringToHash(current) == stateID || StringToHash(layerName + "." + current) == stateID))
            {
                return true;
            }
            if (_controller == null)
            {
                return false;
            }
            foreach (var state in _controller.stateNames)
            {
                if (StringToHash(state) == stateID || StringToHash(layerName + "." + state) == stateID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing; Unity's leaves the recorder's playback mode, which this stub lacks.
        /// </summary>
        public void StopPlayback()
        {
        }
    }
}
