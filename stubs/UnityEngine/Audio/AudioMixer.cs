// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot (Unity engine): keep exposed parameters and the active snapshot; mix nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerSnapshot> _snapshots = new List<AudioMixerSnapshot>();
        private readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        /// <summary>The snapshot last transitioned to (or the heaviest one of TransitionToSnapshots).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>The weights given by the last TransitionToSnapshots call.</summary>
        public float[] snapshotWeights { get; private set; } = new float[0];

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);

        public bool ClearFloat(string name) => _parameters.Remove(name);

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (var snapshot in _snapshots)
            {
                if (snapshot.name == name)
                {
                    return snapshot;
                }
            }
            var created = new AudioMixerSnapshot(this);
            created.name = name;
            _snapshots.Add(created);
            return created;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var result = new List<AudioMixerGroup>();
            foreach (var group in _groups)
            {
                if (string.IsNullOrEmpty(subPath) || group.name.Contains(subPath))
                {
                    result.Add(group);
                }
            }
            if (result.Count == 0 && !string.IsNullOrEmpty(subPath))
            {
                var group = new AudioMixerGroup(this);
                group.name = subPath;
                _groups.Add(group);
                result.Add(group);
            }
            return result.ToArray();
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            snapshotWeights = weights == null ? new float[0] : (float[])weights.Clone();
            AudioMixerSnapshot heaviest = null;
            float best = float.NegativeInfinity;
            for (int i = 0; snapshots != null && i < snapshots.Length; i++)
            {
                float w = weights != null && i < weights.Length ? weights[i] : 0f;
                if (w > best)
                {
                    best = w;
                    heaviest = snapshots[i];
                }
            }
            if (heaviest != null)
            {
                currentSnapshot = heaviest;
            }
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot()
        {
        }

        public AudioMixerSnapshot(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.currentSnapshot = this;
            }
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup()
        {
        }

        public AudioMixerGroup(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        public AudioMixer audioMixer { get; set; }
    }
}
