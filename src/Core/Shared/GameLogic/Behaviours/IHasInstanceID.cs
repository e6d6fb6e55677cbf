/*
 * Exposes an int instance id, matching the signature of Unity Object's GetInstanceID.
 */
namespace Core.Shared.GameLogic.Behaviours
{
    public interface IHasInstanceID
    {
        int GetInstanceID();
    }
}
