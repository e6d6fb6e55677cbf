namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    using global::Core.GameLogic.InGameMessages;
    using global::Shared.Models;
    using global::Core.Shared.Factories;
    using global::Core.Shared.ScenesLoading;
    using global::Core.Shared.Pooling;
    using global::Core.Shared.PhysicsScene;

    /// <summary>
    /// Sends in-game messages such as kill messages to the server.
    /// </summary>
    public interface IInGameMessagesControlAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        void TransferMessageToServer(InGameMessage bytes);
    }
}
