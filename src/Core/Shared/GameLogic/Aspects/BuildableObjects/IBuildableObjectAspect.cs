/*
 * Contract for a buildable object. Creation progress is given as CreationTime against
 * TotalCreationTime, with an IsFullyCreated flag, and settable callbacks fire when creation begins
 * and when it finishes.
 */
namespace Core.Shared.GameLogic.Aspects.BuildableObjects
{
	using System;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects   ;
    

    public interface IBuildableObjectAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        float CreationTime { get; }

        bool IsFullyCreated { get; }

        float TotalCreationTime { get; }

        Action OnBeginCreation { get; set; }
        Action OnFullyCreated  { get; set; }
    }
}
