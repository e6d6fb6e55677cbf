// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps its playing state and module settings; emits nothing.
namespace UnityEngine
{
    /// <summary>A particle system: Play/Stop/Clear change the kept state, with its children by default, as in the engine.</summary>
    public class ParticleSystem : Component
    {
        private bool playing;
        private bool emissionEnabled = true;

        public bool isPlaying => playing;

        public EmissionModule emission => new EmissionModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.playing = false;
            }
        }

        public void Clear(bool withChildren = true)
        {
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                if (system.playing) return true;
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>The emission settings of a particle system; writes go to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }
}
