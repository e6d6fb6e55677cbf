/*
 * Interface for objects that free themselves through a single Release call.
 */
namespace Core.GameLogic
{
    public interface IReleasable
    {
        void Release();
    }
}
