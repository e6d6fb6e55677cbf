namespace Core.Shared.GameLogic.Aspects
{
    
using System;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.Factories;
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Networked team contract. Team is settable, IsAlly tests another team, and OnTeamChanged
    /// passes a team together with the game object concerned.
    /// </summary>
    public interface ITeamAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        bool IsAlly(Team team);

        Team Team    { get; set; }

        Action<Team, IGameObject> OnTeamChanged { get; set; }
    }
}
