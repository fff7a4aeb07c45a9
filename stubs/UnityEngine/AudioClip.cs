// Stand-in for UnityEngine.AudioClip (Unity engine): a named clip with a length and no samples played.
namespace UnityEngine
{
    public enum AudioClipLoadType
    {
        DecompressOnLoad = 0,
        CompressedInMemory = 1,
        Streaming = 2
    }

    public class AudioClip : Object
    {
        private float[] _data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;

        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip
            {
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                _data = new float[System.Math.Max(0, lengthSamples * channels)]
            };
            clip.name = name;
            return clip;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
            {
                int index = offsetSamples * channels + i;
                data[i] = index < _data.Length ? _data[index] : 0f;
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length && offsetSamples * channels + i < _data.Length; i++)
            {
                _data[offsetSamples * channels + i] = data[i];
            }
            return true;
        }
    }
}
