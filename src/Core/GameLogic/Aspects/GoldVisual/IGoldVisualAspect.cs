/*
 * Aspect contract for showing a gold amount, which is passed as a float.
 */
namespace Core.GameLogic.Aspects.GoldVisual
{
    using global::Core.Shared.GameLogic.Aspects;

    public interface IGoldVisualAspect : IAspect, IReleasable
    {
        void ShowGold(float value);   
    }
}
