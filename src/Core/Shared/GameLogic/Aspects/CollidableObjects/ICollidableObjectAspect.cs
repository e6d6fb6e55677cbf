/*
 * Contract for a collidable object: a boolean state with a settable change callback, plus the
 * Unity Collider and Rigidbody it exposes.
 */
namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    using System;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects   ;
    


    public interface ICollidableObjectAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        Boolean State { get; }    
        Action<Boolean> OnStateChanged { get; set; }

        Collider  Collider    { get; } 
        Rigidbody Rigidbody   { get; }
    }
}
