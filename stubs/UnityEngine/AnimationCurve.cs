// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine): real Hermite evaluation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        private float _time;
        private float _value;
        private float _inTangent;
        private float _outTangent;

        public Keyframe(float time, float value)
        {
            _time = time;
            _value = value;
            _inTangent = 0f;
            _outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            _time = time;
            _value = value;
            _inTangent = inTangent;
            _outTangent = outTangent;
        }

        public float time { get => _time; set => _time = value; }
        public float value { get => _value; set => _value = value; }
        public float inTangent { get => _inTangent; set => _inTangent = value; }
        public float outTangent { get => _outTangent; set => _outTangent = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null) _keys.AddRange(keys);
            Sort();
        }

        public int length => _keys.Count;

        public Keyframe this[int index] => _keys[index];

        public float Evaluate(float time)
        {
            int count = _keys.Count;
            if (count == 0) return 0f;
            if (count == 1) return _keys[0].value;
            float start = _keys[0].time;
            float end = _keys[count - 1].time;
            // Times outside the keys always clamp to the end values here; Unity applies the
            // curve's pre- and post-wrap modes, such as loop or ping-pong.
            if (time <= start) return _keys[0].value;
            if (time >= end) return _keys[count - 1].value;
            for (int i = 0; i < count - 1; i++)
            {
                Keyframe k0 = _keys[i];
                Keyframe k1 = _keys[i + 1];
                if (time > k1.time) continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f) return k1.value;
                if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
                float t = (time - k0.time) / dt;
                float t2 = t * t;
                float t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                // Keyframe weights are not modelled, so curves that use Unity's weighted tangents
                // evaluate differently here.
                return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
            }
            return _keys[count - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        private void Sort()
        {
            _keys.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }
}
