/*
 * An actor counts as faded when not visible or currently invisible; null counts as not faded.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.FogOfWar
{
    public static class FogOfWarExtensions
    {
        public static bool IsFaded(this IFogOfWarActorAspect fogActor)
        {
            if (fogActor == null) return false;
            return !fogActor.IsVisible || fogActor.IsInvisible.CurrentValue;
        }
    }
}
