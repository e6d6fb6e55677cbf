/*
 * Client-side hooks that receive the target when an affector starts and when it ends.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    public interface IAffectorClientCallback
    {
        void OnStartAtClient(IGameObject target);
        void OnEndAtClient(IGameObject target);
    }
}
