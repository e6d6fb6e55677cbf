/*
 * Networked movement contract. Movement is driven toward a destination point or a target object,
 * teleports carry a TeleportType, and physics forces or affectors can be appended. Complex bool
 * modifiers cover stopping, fixed input direction, fixed direction, fly mode and ghost state, and
 * a complex float modifies movement. Callbacks report changes in moving state and teleports.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using global::Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.ComplexValue;
    using global::Shared.UnityHelpers.NetworkExtension;

    public interface IMovableAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action<Boolean> OnChangeMoving { get; set; }

        Action OnTeleported            { get; set; }

        Boolean IsMoving { get; }

        ComplexBoolValue IsFlyMode { get; }

        float Factor { get; }
                
        ComplexFloatValue MoveModificator              { get; }        
        
        ComplexBoolValue StopModificator               { get; }
        ComplexBoolValue FixedInputDirectionModificator { get; }
        ComplexBoolValue FixedDirectionModificator     { get; }

        ComplexBoolValue IsGhost  { get; }

        /// <summary>
        /// recalculatePath defaults to false in both destination calls.
        /// </summary>
        void SetDestination(Vector3 newDestination, bool recalculatePath = false);

        void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false);

        /// <summary>
        /// TeleportType separates teleports caused by a skill, by an internal failure, or by client
        /// simulation.
        /// </summary>
        void TeleportTo(Vector3 point, TeleportType teleportType);

        /// <summary>
        /// Pushes the object with the force for at least minimalTime seconds.
        /// </summary>
        void AppendPhisicForce(Vector3 force, float minimalTime = 0f);

        void AppendPhisycAffector(PhisycEffector affector);
    
        Vector3 MovementDirection { get; }
    } 
}
