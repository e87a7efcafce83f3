// Stand-in for Unity's ParticleSystem (no Unity here): no particles are simulated; its modules write their settings through to it.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxGradient _startColor = Color.white;
        [SerializeField] MinMaxCurve _startRotationX;
        [SerializeField] MinMaxCurve _startSizeY = 1f;
        [SerializeField] MinMaxCurve _rateOverDistance;
        [SerializeField] bool _colorOverLifetimeEnabled;
        [SerializeField] MinMaxGradient _colorOverLifetime = new Gradient();
        // Playing from the start, as a system set to play on awake does.
        bool _playing = true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        /// Only while its object is active.
        public bool isPlaying => _playing && gameObject.activeInHierarchy;

        // Like Unity, these act on the child systems too.
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p._playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p._playing = false; }
        /// Removes the live particles; there are none here.
        public void Clear() { }

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
            /// Radians.
            public MinMaxCurve startRotationX { get { return _ps._startRotationX; } set { _ps._startRotationX = value; } }
            public MinMaxCurve startSizeY { get { return _ps._startSizeY; } set { _ps._startSizeY = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxCurve rateOverDistance { get { return _ps._rateOverDistance; } set { _ps._rateOverDistance = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem _ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get { return _ps._colorOverLifetimeEnabled; } set { _ps._colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return _ps._colorOverLifetime; } set { _ps._colorOverLifetime = value; } }
        }

        /// A constant, or a random value between two constants.
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// A colour, or a gradient.
        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = default; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }
}
