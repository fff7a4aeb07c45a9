// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerSnapshot (Unity engine): takes exposed parameters and snapshot
// transitions; mixes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            return true;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
        }
    }

    public class AudioMixerSnapshot : Object
    {
    }
}
