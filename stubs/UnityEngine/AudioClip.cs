// Stand-in for UnityEngine.AudioClip (Unity engine): a named clip with a length and no samples played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;

        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip
            {
                samples = lengthSamples,
                frequency = frequency
            };
            clip.name = name;
            return clip;
        }
    }
}
