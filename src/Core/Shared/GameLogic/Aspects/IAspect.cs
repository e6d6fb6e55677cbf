/*
 * Base contract for every aspect. Initialize binds an owner and an AspectConfig. StartAspect and
 * AllAspectsStarted are the two start hooks. InterfaceType is settable, so the type an aspect is
 * registered under can be assigned.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using System;

    using global::Core.Shared.GameLogic.Aspects.Configs;
    using global::Core.Shared.GameLogic.GameObjects;

    public interface IAspect : global::Core.GameLogic.IReleasable
    {
        IGameObject Owner { get; }

        void Initialize(IGameObject owner, AspectConfig config);

        Type InterfaceType { get; set; }

        AspectConfig AspectConfig { get; }

        void AllAspectsStarted();
        void StartAspect();
    }
}
