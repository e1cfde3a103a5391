// Stand-in for Unity's ParticleSystem (UnityEngine): play state and the module values set; no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient m_StartColor = Color.white;
        private MinMaxCurve m_StartSpeed = 5f;
        private float m_RateOverTimeMultiplier = 10f;

        [NonSerialized] private bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        /// <summary>
        /// Play only sets isPlaying here, and this stub holds no particles at all; Unity's Play
        /// also starts emitting and simulating particles.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>A view of the system's main settings: setting a value writes to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.m_StartColor; }
                set { system.m_StartColor = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return system.m_StartSpeed; }
                set { system.m_StartSpeed = value; }
            }
        }

        /// <summary>A view of the system's emission settings: setting a value writes to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverTimeMultiplier
            {
                get { return system.m_RateOverTimeMultiplier; }
                set { system.m_RateOverTimeMultiplier = value; }
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public float curveMultiplier { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
