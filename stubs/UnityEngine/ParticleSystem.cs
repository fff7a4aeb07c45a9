// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps its play state, modules and the particles it is given; draws and simulates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemCustomData
    {
        Custom1 = 0,
        Custom2 = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public struct ParticleSystemMinMaxCurve
    {
        public ParticleSystemMinMaxCurve(float constant)
        {
            mode = ParticleSystemCurveMode.Constant;
            constantMin = constant;
            constantMax = constant;
        }

        public ParticleSystemMinMaxCurve(float min, float max)
        {
            mode = ParticleSystemCurveMode.TwoConstants;
            constantMin = min;
            constantMax = max;
        }

        public ParticleSystemCurveMode mode { get; set; }
        public float constantMin { get; set; }
        public float constantMax { get; set; }

        public float constant
        {
            get => constantMax;
            set
            {
                constantMin = value;
                constantMax = value;
            }
        }

        public float Evaluate(float time) => constantMax;

        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
    }

    public class ParticleSystem : Component
    {
        private readonly List<Particle> _particles = new List<Particle>();
        private readonly List<Vector4>[] _customData = { new List<Vector4>(), new List<Vector4>() };
        private readonly Settings _settings = new Settings();
        private bool _playing;
        private bool _paused;

        [System.Serializable]
        internal class Settings
        {
            public int maxParticles = 1000;
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public float simulationSpeed = 1f;
            public ParticleSystemMinMaxCurve startLifetime = 5f;
            public ParticleSystemMinMaxCurve startSpeed = 5f;
            public ParticleSystemMinMaxCurve startSize = 1f;
            public ParticleSystem.MinMaxGradient startColor = new ParticleSystem.MinMaxGradient(Color.white);
            public ParticleSystemMinMaxCurve gravityModifier = 0f;
            public ParticleSystemSimulationSpace simulationSpace;
            public bool emissionEnabled = true;
            public ParticleSystemMinMaxCurve rateOverTime = 10f;
            public ParticleSystemMinMaxCurve rateOverDistance = 0f;
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
            public uint randomSeed { get; set; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MinMaxCurve
        {
            private ParticleSystemMinMaxCurve _curve;

            public MinMaxCurve(float constant)
            {
                _curve = new ParticleSystemMinMaxCurve(constant);
            }

            public MinMaxCurve(float min, float max)
            {
                _curve = new ParticleSystemMinMaxCurve(min, max);
            }

            public float constant { get => _curve.constant; set => _curve.constant = value; }
            public float constantMin { get => _curve.constantMin; set => _curve.constantMin = value; }
            public float constantMax { get => _curve.constantMax; set => _curve.constantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            public static implicit operator MinMaxCurve(ParticleSystemMinMaxCurve curve) => new MinMaxCurve(curve.constantMin, curve.constantMax);
            public static implicit operator ParticleSystemMinMaxCurve(MinMaxCurve curve) => new ParticleSystemMinMaxCurve(curve.constantMin, curve.constantMax);
        }

        public struct MainModule
        {
            private readonly Settings _s;

            internal MainModule(Settings settings)
            {
                _s = settings;
            }

            public int maxParticles { get => _s.maxParticles; set => _s.maxParticles = value; }
            public float duration { get => _s.duration; set => _s.duration = value; }
            public bool loop { get => _s.loop; set => _s.loop = value; }
            public bool playOnAwake { get => _s.playOnAwake; set => _s.playOnAwake = value; }
            public float simulationSpeed { get => _s.simulationSpeed; set => _s.simulationSpeed = value; }
            public MinMaxCurve startLifetime { get => _s.startLifetime; set => _s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => _s.startSpeed; set => _s.startSpeed = value; }
            public MinMaxCurve startSize { get => _s.startSize; set => _s.startSize = value; }
            public MinMaxGradient startColor { get => _s.startColor; set => _s.startColor = value; }
            public MinMaxCurve gravityModifier { get => _s.gravityModifier; set => _s.gravityModifier = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _s.simulationSpace; set => _s.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            private readonly Settings _s;

            internal EmissionModule(Settings settings)
            {
                _s = settings;
            }

            public bool enabled { get => _s.emissionEnabled; set => _s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _s.rateOverTime; set => _s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => _s.rateOverTime.constant; set => _s.rateOverTime.constant = value; }
            public MinMaxCurve rateOverDistance { get => _s.rateOverDistance; set => _s.rateOverDistance = value; }
            public float rateOverDistanceMultiplier { get => _s.rateOverDistance.constant; set => _s.rateOverDistance.constant = value; }
        }

        public MainModule main => new MainModule(_settings);
        public EmissionModule emission => new EmissionModule(_settings);

        public bool isPlaying => _playing && !_paused;
        public bool isStopped => !_playing && !_paused;
        public int particleCount => _particles.Count;
        public float time { get; set; }
        public uint randomSeed { get; set; }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            _playing = true;
            _paused = false;
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            _playing = false;
            _paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                ClearOwn();
            }
            if (withChildren)
            {
                ForChildren(p => p.Stop(false, stopBehavior));
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            _paused = true;
            if (withChildren)
            {
                ForChildren(p => p.Pause(false));
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            ClearOwn();
            if (withChildren)
            {
                ForChildren(p => p.Clear(false));
            }
        }

        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren) => _playing || _particles.Count > 0;

        /// <summary>Adds count particles at the system's position, up to maxParticles.</summary>
        public void Emit(int count)
        {
            float lifetime = _settings.startLifetime.constant;
            for (int i = 0; i < count && _particles.Count < _settings.maxParticles; i++)
            {
                _particles.Add(new Particle
                {
                    position = transform.position,
                    startLifetime = lifetime,
                    remainingLifetime = lifetime,
                    startSize = _settings.startSize.constant,
                    startColor = _settings.startColor.color
                });
                _customData[0].Add(Vector4.zero);
                _customData[1].Add(Vector4.zero);
            }
        }

        public int GetParticles(Particle[] particles) => GetParticles(particles, particles.Length, 0);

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

        public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length, 0);

        public void SetParticles(Particle[] particles, int size) => SetParticles(particles, size, 0);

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
