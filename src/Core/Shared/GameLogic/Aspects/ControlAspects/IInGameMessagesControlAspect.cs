/*
 * Aspect contract with a single operation: transfer an InGameMessage to the server.
 */
namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    using global::Core.GameLogic.InGameMessages;
    using global::Shared.Models;
    using global::Core.Shared.Factories;

    public interface IInGameMessagesControlAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        void TransferMessageToServer(InGameMessage bytes);
    }
}
