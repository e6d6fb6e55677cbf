/*
 * A cacheable particle effect placed in the visual transform tree. It is initialized from a
 * ParticleConfig and can then be played, stopped, cleared or destroyed, and an event passes the
 * object itself when it is destroyed.
 */
using System;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.Visual.Particles;

namespace Core.Visual.Particles
{
    public interface IParticleObject : IUseCache, IVisualTransform
    {
        void Initialize(ParticleConfig config);
        bool IsPlaying { get; }
        void Play();
        void Stop();
        void Clear();
        void Destroy();
        ParticleConfig GetConfig();
        event Action<IParticleObject> OnParticleDestroy;
    }
}
