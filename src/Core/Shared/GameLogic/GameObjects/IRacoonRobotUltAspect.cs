/*
 * Releasable aspect with a single Activate call that triggers its behaviour.
 */
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IRacoonRobotUltAspect : IAspect, IReleasable
    {
        void Activate();
    }
}
