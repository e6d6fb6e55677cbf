namespace Core.Shared.GameLogic.Aspects.FireAspects
{
    using global::Core.Shared.ComplexValue;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects   ;
    using global::Core.GameLogic.Guns   ;
    using global::Core.Shared.GameLogic.Configures   ;
    using global::Core.Shared.Factories   ;
    using global::Shared.UnityHelpers.Collections   ;

    /// <summary>
    /// Contract for fire control. It holds a list of guns with one active gun, chosen by byte
    /// index, plus a queued set of targets and a current active target. Settable callbacks report
    /// changes of gun, fire phase, firing state and target. Complex bool values gate firing, target
    /// search, rotation with firing, and reloading in the backpack, and a complex float holds the
    /// damage modifier.
    /// </summary>
    public interface IFireControlAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        Action<IGun> OnChangeActiveGun    { get; set; }
        Action<FirePhase> OnFirePhaseChanged { get; set; }

        Action<Boolean>  OnFireStateChanged { get; set; }

        IGun ActiveGun                        { get; }

        Boolean IsFiring { get; }

        Action<INetworkGameObject> OnChangeActiveTarget { get; set; }
        QueuedHashSet<INetworkGameObject> Targets       { get; } 

        /// <summary>
        /// This takes a byte while the other index lookups use Int32, so callers must narrow the
        /// index before passing it.
        /// </summary>
        void SetActiveGun(byte gunIndex);

        ComplexBoolValue  IsAbleFiringModificator          { get; }
        ComplexBoolValue  IsAbleSearchTargetModificator    { get; }
        ComplexBoolValue  IsAbleRotationAndFiringModificator { get; }
        ComplexFloatValue DamageModificator         { get; }
        ComplexBoolValue  ReloadingInBackpack               { get; }

        Int32 GetGunIndex(string gunId);
        Int32 GetGunsCount();
        IGun  GetGunWithIndex(Int32 index);
        List<IGun> Guns { get; } 

        INetworkGameObject CurrentActiveTarget { get;  }
        void SetCurrentActiveTarget(INetworkGameObject target);
    }
}
