/*
 * Contract for a pluggable movement module. A module reports its type and can be activated or
 * deactivated. It exposes hooks for processing internal state, late update, syncing from client to
 * server, adjusting movement on the client, and network deserialization.
 */
namespace Core.Shared.GameLogic.Aspects
{
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic.Configures;
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Module types numbered in steps of ten: base movement, movement with client prediction, and
    /// NavMesh movement.
    /// </summary>
    public enum MovementModuleType
    {
        BaseMovement = 0,
        MovementWithClientPrediction = 10,
        NavMeshMovement = 20,
    }

    public interface IMovementModule
    {        
        void Activate(Boolean activate);        
        MovementModuleType ModuleType { get; }

        Boolean CheckObjectIsMoving();
        
        /// <summary>
        /// Обработать результаты на стороне сервера и прочее
        /// </summary>
        void ProcessInternalState();        

        void ProcessLateUpdate();
        
        void SyncDataFromClientToServer();
        
        void AdjustMovementOnClient();

        void OnDeserialize(NetworkReader reader, bool isInitialState, byte networkMask);

    }
}
