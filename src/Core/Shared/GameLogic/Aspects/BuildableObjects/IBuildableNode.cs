/*
 * One buildable node: whether it exists, its index, the area that owns it, and its world position.
 */
namespace Core.Shared.GameLogic.Aspects.BuildableObjects
{
    public interface IBuildableNode
    {
        bool IsExists { get; }
        int Index { get; }
        IBuildableAreaAspect CreatableArea { get; }

        UnityEngine.Vector3 Position { get; }
    }
}
