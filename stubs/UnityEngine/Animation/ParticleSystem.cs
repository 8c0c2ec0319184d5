// Stands in for UnityEngine.ParticleSystem: remembers whether it emits; no particle is simulated, so none is alive.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.enableEmission; } set { m_System.enableEmission = value; } }
        }

        public bool enableEmission { get; set; } = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public int particleCount { get { return 0; } }

        public void Emit(int count) { }
    }
}
