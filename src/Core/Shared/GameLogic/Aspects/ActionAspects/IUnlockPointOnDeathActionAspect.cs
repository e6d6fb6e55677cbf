/*
 * Aspect contract that takes a point's GameObjectConfig as its active target. It is releasable
 * both directly and through IAspect.
 */
namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.GameLogic.Configures;

    public interface IUnlockPointOnDeathActionAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        void SetActiveTarget(Aspects.Configs.GameObjectConfig pointConfig);
    }
}
