/*
 * Adds a read-only DefaultSpeed to IMovableAspect, so implementers must also provide every
 * IMovableAspect member.
 */
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IMovableExtensionAspect : IMovableAspect
    {
        float DefaultSpeed { get; }
    }
}
