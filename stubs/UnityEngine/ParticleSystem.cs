// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps its play state, modules and the particles it is given; draws and simulates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    /// <summary>
    /// Unity's enum also has Custom2; here only Custom1 is named, although two streams are stored.
    /// </summary>
    public enum ParticleSystemCustomData
    {
        Custom1 = 0
    }

    public struct ParticleSystemMinMaxCurve
    {
        public ParticleSystemMinMaxCurve(float constant)
        {
            this.constant = constant;
        }

        public float constant { get; set; }

        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
    }

    public class ParticleSystem : Component
    {
        private readonly List<Particle> _particles = new List<Particle>();
        private readonly List<Vector4>[] _customData = { new List<Vector4>(), new List<Vector4>() };
        private readonly Settings _settings = new Settings();
        private bool _playing;

        [System.Serializable]
        internal class Settings
        {
            public int maxParticles = 1000;
            public ParticleSystemMinMaxCurve startLifetime = 5f;
            public ParticleSystemMinMaxCurve rateOverTime = 10f;
            public ParticleSystemMinMaxCurve rateOverDistance = 0f;
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public struct MainModule
        {
            private readonly Settings _s;

            internal MainModule(Settings settings)
            {
                _s = settings;
            }

            public int maxParticles { get => _s.maxParticles; set => _s.maxParticles = value; }
        }

        public struct EmissionModule
        {
            private readonly Settings _s;

            internal EmissionModule(Settings settings)
            {
                _s = settings;
            }

            public float rateOverTimeMultiplier { get => _s.rateOverTime.constant; set => _s.rateOverTime.constant = value; }
            public float rateOverDistanceMultiplier { get => _s.rateOverDistance.constant; set => _s.rateOverDistance.constant = value; }
        }

        public MainModule main => new MainModule(_settings);
        public EmissionModule emission => new EmissionModule(_settings);

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public int particleCount => _particles.Count;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            _playing = true;
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            _playing = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                ClearOwn();
            }
            if (withChildren)
            {
                ForChildren(p => p.Stop(false, stopBehavior));
            }
        }

        /// <summary>Adds count particles at the system's position, up to maxParticles.</summary>
        public void Emit(int count)
        {
            float lifetime = _settings.startLifetime.constant;
            for (int i = 0; i < count && _particles.Count < _settings.maxParticles; i++)
            {
                // Each particle starts at the transform's position with zero velocity; Unity
                // instead takes position and velocity from the shape module and start speed.
                _particles.Add(new Particle
                {
                    position = transform.position,
                    startLifetime = lifetime,
                    remainingLifetime = lifetime
                });
                _customData[0].Add(Vector4.zero);
                _customData[1].Add(Vector4.zero);
            }
        }

        public int GetParticles(Particle[] particles, int size) => GetParticles(particles, size, 0);

        public int GetParticles(Particle[] particles, int size, int offset)
        {
            int count = 0;
            for (int i = offset; i < _particles.Count && count < size && count < particles.Length; i++)
            {
                particles[count++] = _particles[i];
            }
            return count;
        }

        public void SetParticles(Particle[] particles, int size) => SetParticles(particles, size, 0);

        /// <summary>
        /// offset is ignored: the whole list is replaced by the first count particles, whereas
        /// Unity uses offset as the index in the system's particles at which the given ones are
        /// written.
        /// </summary>
        public void SetParticles(Particle[] particles, int size, int offset)
        {
            int count = System.Math.Min(System.Math.Min(size, particles.Length), _settings.maxParticles);
            _particles.Clear();
            for (int i = 0; i < count; i++)
            {
                _particles.Add(particles[i]);
            }
            foreach (var stream in _customData)
            {
                Resize(stream, count);
            }
        }

        public int GetCustomParticleData(List<Vector4> customData, ParticleSystemCustomData streamIndex)
        {
            var stream = _customData[(int)streamIndex];
            Resize(stream, _particles.Count);
            customData.Clear();
            customData.AddRange(stream);
            return customData.Count;
        }

        public void SetCustomParticleData(List<Vector4> customData, ParticleSystemCustomData streamIndex)
        {
            var stream = _customData[(int)streamIndex];
            stream.Clear();
            stream.AddRange(customData);
            Resize(stream, _particles.Count);
        }

        private static void Resize(List<Vector4> stream, int count)
        {
            if (stream.Count > count)
            {
                stream.RemoveRange(count, stream.Count - count);
            }
            while (stream.Count < count)
            {
                stream.Add(Vector4.zero);
            }
        }

        private void ClearOwn()
        {
            _particles.Clear();
            _customData[0].Clear();
            _customData[1].Clear();
        }

        private void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (var child in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (child != this)
                {
                    action(child);
                }
            }
        }
    }
}
