// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey (Unity engine): real blended evaluation.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f)
        };

        private GradientAlphaKey[] _alphaKeys =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f)
        };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])_colorKeys.Clone();
            // Any number of keys is kept here, while Unity's Gradient holds at most eight color
            // keys and eight alpha keys.
            set => _colorKeys = Sorted(value);
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])_alphaKeys.Clone();
            set => _alphaKeys = Sorted(value);
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float time)
        {
            if (_colorKeys == null || _colorKeys.Length == 0) return Color.white;
            if (time <= _colorKeys[0].time) return _colorKeys[0].color;
            for (int i = 0; i < _colorKeys.Length - 1; i++)
            {
                GradientColorKey a = _colorKeys[i];
                GradientColorKey b = _colorKeys[i + 1];
                if (time <= b.time)
                {
                    if (mode == GradientMode.Fixed) return b.color;
                    float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f;
                    return Color.LerpUnclamped(a.color, b.color, t);
                }
            }
            return _colorKeys[_colorKeys.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            if (_alphaKeys == null || _alphaKeys.Length == 0) return 1f;
            if (time <= _alphaKeys[0].time) return _alphaKeys[0].alpha;
            for (int i = 0; i < _alphaKeys.Length - 1; i++)
            {
                GradientAlphaKey a = _alphaKeys[i];
                GradientAlphaKey b = _alphaKeys[i + 1];
                if (time <= b.time)
                {
                    if (mode == GradientMode.Fixed) return b.alpha;
                    float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f;
                    return a.alpha + (b.alpha - a.alpha) * t;
                }
            }
            return _alphaKeys[_alphaKeys.Length - 1].alpha;
        }

        private static GradientColorKey[] Sorted(GradientColorKey[] keys)
        {
            GradientColorKey[] copy = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }

        private static GradientAlphaKey[] Sorted(GradientAlphaKey[] keys)
        {
            GradientAlphaKey[] copy = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }
    }
}
