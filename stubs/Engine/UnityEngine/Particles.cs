// Stand-in for the Unity engine's ParticleSystem: it keeps its settings and counts what it emits. While
// playing it emits its rate and bursts; particles move by their velocity and live for their lifetime on
// the frame loop (world space); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Circle = 10, Edge = 12 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_ConstantMin, m_ConstantMax, m_Multiplier;
            [SerializeField] private AnimationCurve m_Curve;

            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; m_Multiplier = 1f; m_Curve = null; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_Multiplier = 1f; m_Curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { m_Mode = ParticleSystemCurveMode.Curve; m_ConstantMin = m_ConstantMax = 0; m_Multiplier = multiplier; m_Curve = curve; }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMin = m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public AnimationCurve curve { get { return m_Curve; } set { m_Curve = value; } }
            public float curveMultiplier { get { return m_Multiplier; } set { m_Multiplier = value; } }

            /// <summary>The value at time t (0..1 of the system's duration) for a random lerp between min and max.</summary>
            public float Evaluate(float time, float lerp = 1f)
            {
                // The TwoCurves mode falls through to the single curve below. Unity picks a value
                // between a minimum and a maximum curve, but this stub keeps only one curve.
                if (m_Mode == ParticleSystemCurveMode.Constant) return m_ConstantMax;
                if (m_Mode == ParticleSystemCurveMode.TwoConstants) return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerp);
                return m_Curve == null ? 0f : m_Curve.Evaluate(time) * m_Multiplier;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Color m_ColorMin, m_ColorMax;

            public MinMaxGradient(Color color) { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMin = m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            /// <summary>
            /// The Gradient, TwoGradients and RandomColor modes all return colorMax here, because
            /// this stub keeps no gradient. Unity samples its gradients in those modes.
            /// </summary>
            public Color Evaluate(float time, float lerp = 1f) { return m_Mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(m_ColorMin, m_ColorMax, lerp) : m_ColorMax; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [Serializable]
        public struct Burst
        {
            [SerializeField] private float m_Time;
            [SerializeField] private short m_MinCount, m_MaxCount;

            public Burst(float _time, short _count) : this(_time, _count, _count) { }
            public Burst(float _time, short _minCount, short _maxCount) { m_Time = _time; m_MinCount = _minCount; m_MaxCount = _maxCount; }

            public float time { get { return m_Time; } set { m_Time = value; } }
            public short minCount { get { return m_MinCount; } set { m_MinCount = value; } }
            public short maxCount { get { return m_MaxCount; } set { m_MaxCount = value; } }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float rotation { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public uint randomSeed { get; set; }
            [Obsolete] public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
            public Color32 GetCurrentColor(ParticleSystem system) { return startColor; }
            public float GetCurrentSize(ParticleSystem system) { return startSize; }
        }

        /// <summary>Per-particle overrides for Emit; what is not set comes from the system.</summary>
        public struct EmitParams
        {
            internal bool hasPosition, hasVelocity, hasLifetime, hasColor, hasSize;
            private Vector3 m_Position, m_Velocity;
            private float m_Lifetime, m_Size;
            private Color32 m_Color;

            public Vector3 position { get { return m_Position; } set { m_Position = value; hasPosition = true; } }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; hasVelocity = true; } }
            public float startLifetime { get { return m_Lifetime; } set { m_Lifetime = value; hasLifetime = true; } }
            public float startSize { get { return m_Size; } set { m_Size = value; hasSize = true; } }
            public Color32 startColor { get { return m_Color; } set { m_Color = value; hasColor = true; } }
            public bool applyShapeToPosition { get; set; }
            public void ResetPosition() { hasPosition = false; }
            public void ResetVelocity() { hasVelocity = false; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// This setter applies even while the system is playing. Unity refuses a duration
            /// change until the system has stopped and its particles are gone.
            /// </summary>
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = Mathf.Max(0.05f, value); } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public MinMaxCurve startDelay { get { return ps.m_StartDelay; } set { ps.m_StartDelay = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return ps.m_StartRotation; } set { ps.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve gravityModifier { get { return ps.m_GravityModifier; } set { ps.m_GravityModifier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.m_SimulationSpace; } set { ps.m_SimulationSpace = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
            /// <summary>
            /// In Curve mode this writes the constants, which Evaluate ignores, so setting the
            /// multiplier has no effect here. Unity scales the curve instead.
            /// </summary>
            public float rateOverTimeMultiplier { get { return ps.m_Rate.constant; } set { ps.m_Rate.constant = value; } }
            [Obsolete] public MinMaxCurve rate { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
            public int burstCount { get { return ps.m_Bursts.Length; } }
            public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts == null ? 0 : bursts.Length); }
            public void SetBursts(Burst[] bursts, int size) { ps.m_Bursts = bursts == null ? new Burst[0] : bursts.Take(size).ToArray(); }
            public int GetBursts(Burst[] bursts)
            {
                var n = Math.Min(bursts.Length, ps.m_Bursts.Length);
                Array.Copy(ps.m_Bursts, bursts, n);
                return n;
            }
            public Burst GetBurst(int index) { return ps.m_Bursts[index]; }
            public void SetBurst(int index, Burst burst) { ps.m_Bursts[index] = burst; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_ShapeEnabled; } set { ps.m_ShapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return ps.m_ShapeType; } set { ps.m_ShapeType = value; } }
            public Vector3 box { get { return ps.m_Box; } set { ps.m_Box = value; } }
            public float radius { get { return ps.m_Radius; } set { ps.m_Radius = value; } }
            public float angle { get { return ps.m_Angle; } set { ps.m_Angle = value; } }
        }

        // Settings (Unity's defaults), serialized so Instantiate copies them.
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartDelay = 0f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxCurve m_StartRotation = 0f;
        [SerializeField] private MinMaxGradient m_StartColor = Color.white;
        [SerializeField] private MinMaxCurve m_GravityModifier = 0f;
        [SerializeField] private ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_Rate = 10f;
        [SerializeField] private Burst[] m_Bursts = new Burst[0];
        [SerializeField] private bool m_ShapeEnabled = true;
        [SerializeField] private ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        [SerializeField] private Vector3 m_Box = Vector3.one;
        [SerializeField] private float m_Radius = 1f;
        [SerializeField] private float m_Angle = 25f;
        [SerializeField] private uint m_RandomSeed;
        [SerializeField] private bool m_UseAutoRandomSeed = true;

        // Run state.
        private readonly List<Particle> particles = new List<Particle>();
        private bool playing, paused, emitting, wasActive;
        private float elapsed, delay, rateCarry;
        private System.Random rng = new System.Random(0);

        private static readonly List<ParticleSystem> all = new List<ParticleSystem>();

        static ParticleSystem()
        {
            World.frameHooks.Add(RunAll);
            World.resetHooks.Add(all.Clear);
        }

        private static void RunAll()
        {
            foreach (var ps in all.ToArray())
            {
                if (ps.destroyed) { all.Remove(ps); continue; }
                var active = ps.owner.activeInHierarchy;
                if (ps.wasActive && !active) { ps.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear); ps.paused = false; }
                else if (!ps.wasActive && active && ps.m_PlayOnAwake) ps.Play(false);
                ps.wasActive = active;
                if (active && !ps.paused) ps.Advance(Time.deltaTime * ps.m_SimulationSpeed);
            }
        }

        internal override void EngineAwake()
        {
            all.Add(this);
            wasActive = true;
            if (m_PlayOnAwake) Play(false);
        }

        internal override void EngineDestroy() { all.Remove(this); }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying { get { return playing; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing && !paused; } }
        public bool isEmitting { get { return emitting; } }
        public int particleCount { get { return particles.Count; } }
        /// <summary>Seconds since Play (after the start delay).</summary>
        public float time { get { return Math.Max(0f, elapsed); } set { elapsed = value; } }
        public uint randomSeed
        {
            get { return m_RandomSeed; }
            set { m_RandomSeed = value; m_UseAutoRandomSeed = false; rng = new System.Random((int)value); }
        }
        public bool useAutoRandomSeed { get { return m_UseAutoRandomSeed; } set { m_UseAutoRandomSeed = value; } }

        // The older properties on the system itself.
        public float startDelay { get { return m_StartDelay.constant; } set { m_StartDelay = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
        public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
        public float emissionRate { get { return m_Rate.constant; } set { m_Rate = value; } }
        public float playbackSpeed { get { return m_SimulationSpeed; } set { m_SimulationSpeed = value; } }

        /// <summary>The system and, when withChildren, the systems below it (Unity's default).</summary>
        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>Starts emitting (resumes when paused; nothing when already playing).</summary>
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.paused) { ps.paused = false; continue; }
                if (ps.playing) continue;
                if (ps.m_UseAutoRandomSeed) ps.rng = new System.Random(Random.Range(0, int.MaxValue));
                ps.playing = ps.emitting = true;
                ps.delay = ps.m_StartDelay.Evaluate(0, (float)ps.rng.NextDouble());
                ps.elapsed = -ps.delay;
                ps.rateCarry = 0;
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.playing = ps.emitting = ps.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.particles.Clear();
            }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.playing) { ps.paused = true; ps.playing = false; }
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var ps in Family(withChildren)) ps.particles.Clear(); }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return Family(withChildren).Any(ps => ps.playing || ps.particles.Count > 0); }

        /// <summary>Emits count particles at once, from the shape, with the system's start values.</summary>
        public void Emit(int count) { Emit(new EmitParams { applyShapeToPosition = true }, count); }
        public void Emit(EmitParams emitParams, int count)
        {
            for (var i = 0; i < count && particles.Count < m_MaxParticles; i++) particles.Add(NewParticle(emitParams));
        }

        /// <summary>Copies the living particles into the array; returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            var n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        /// <summary>Replaces the particles with the first size of the array; those with no lifetime left are gone.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            this.particles.AddRange(particles.Take(Math.Min(size, particles.Length)).Where(p => p.remainingLifetime > 0));
        }
        public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length); }

        private Particle NewParticle(EmitParams p)
        {
            var t = Mathf.Clamp01(elapsed / m_Duration);
            var lifetime = p.hasLifetime ? p.startLifetime : m_StartLifetime.Evaluate(t, (float)rng.NextDouble());
            // The shape module's angle is never read. Cone particles all head along
            // transform.forward, while Unity spreads their directions by the cone angle.
            Vector3 offset = Vector3.zero, direction = transform.forward;
            if (m_ShapeEnabled && (!p.hasPosition || p.applyShapeToPosition))
            {
                var r = new Vector3((float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1);
                switch (m_ShapeType)
                {
                    case ParticleSystemShapeType.Box: offset = Vector3.Scale(r, m_Box * 0.5f); break;
                    case ParticleSystemShapeType.Sphere: case ParticleSystemShapeType.Hemisphere:
                        // A hemisphere is handled as a full sphere here, so directions also point
                        // into the lower half. Unity keeps them on one side.
                        offset = r.normalized * m_Radius * (float)rng.NextDouble(); direction = r.normalized; break;
                    // Cone, Circle and Edge all take a random point in the local XY disc of the
                    // radius. Unity's Edge emits from a line segment instead.
                    default: offset = new Vector3(r.x, r.y, 0).normalized * m_Radius * (float)rng.NextDouble(); break;
                }
                offset = transform.TransformVector(offset);
                if (m_ShapeType == ParticleSystemShapeType.Circle || m_ShapeType == ParticleSystemShapeType.Edge) direction = offset.normalized;
            }
            return new Particle
            {
                position = (p.hasPosition ? p.position : transform.position) + offset,
                velocity = p.hasVelocity ? p.velocity : direction * m_StartSpeed.Evaluate(t, (float)rng.NextDouble()),
                startColor = p.hasColor ? p.startColor : (Color32)m_StartColor.Evaluate(t, (float)rng.NextDouble()),
                startSize = p.hasSize ? p.startSize : m_StartSize.Evaluate(t, (float)rng.NextDouble()),
                rotation = m_StartRotation.Evaluate(t, (float)rng.NextDouble()),
                startLifetime = lifetime,
                remainingLifetime = lifetime,
                randomSeed = (uint)rng.Next()
            };
        }

        private void Advance(float dt)
        {
            if (dt <= 0) return;
            for (var i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 1e-5f) { particles.RemoveAt(i); continue; }
                // Velocity stays fixed over the whole lifetime. This stub applies no
                // gravityModifier and no rotation change, both of which Unity applies each frame.
                p.position += p.velocity * dt;
                particles[i] = p;
            }
            if (!emitting)
            {
                if (particles.Count == 0) playing = false; // a finished system that is not looping
                return;
            }
            float from = elapsed, to = elapsed + dt;
            elapsed = to;
            var end = m_Loop ? float.MaxValue : m_Duration;
            if (m_EmissionEnabled && to > 0)
            {
                foreach (var b in m_Bursts)
                {
                    // Each cycle of the duration repeats the bursts when looping.
                    for (var k = Math.Max(0, (int)Math.Floor((from - b.time) / m_Duration)); ; k++)
                    {
                        var at = b.time + k * m_Duration;
                        if (at >= to || at >= end || (!m_Loop && k > 0)) break;
                        if (at >= from) Emit(new EmitParams { applyShapeToPosition = true }, rng.Next(b.minCount, Math.Max(b.minCount, b.maxCount) + 1));
                    }
                }
                var span = Math.Min(to, end) - Math.Max(from, 0f);
                if (span > 0)
                {
                    rateCarry += m_Rate.Evaluate(Mathf.Repeat(Math.Max(from, 0f), m_Duration) / m_Duration, (float)rng.NextDouble()) * span;
                    var n = (int)rateCarry;
                    rateCarry -= n;
                    Emit(n);
                }
            }
            if (!m_Loop && to >= m_Duration)
            {
                emitting = false;
                if (particles.Count == 0) playing = false;
            }
        }
    }
}
