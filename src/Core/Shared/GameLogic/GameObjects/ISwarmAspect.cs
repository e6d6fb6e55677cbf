/*
 * Releasable aspect that exposes the game object it currently targets.
 */
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface ISwarmAspect : IAspect, IReleasable
    {
        IGameObject Target { get; }
    }
}
