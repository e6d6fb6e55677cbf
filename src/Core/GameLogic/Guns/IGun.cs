/*
 * Contract for a gun that is driven each frame by Update with the firing flag and the shoot
 * direction. Events report when reloading starts, ends or is interrupted, and each change of fire
 * phase. Ammo, reload progress and damage range are read-only state. The damage modifier is
 * settable, and the firing-speed and target-search values are complex floats that callers adjust.
 */
namespace Core.GameLogic.Guns
{
    using global::Core.Shared.ComplexValue;
using global::Core.Shared.GameLogic.Aspects.FireAspects;
using global::Shared.Models;
using System;

    using global::Core.Shared.GameLogic.GameObjects   ;
    using global::Core.Shared.GameLogic.Behaviours   ;
    using global::Core.Shared.Factories   ;

    public interface IGun
    {
        event Action OnBeginReloading;
        event Action OnEndReloading;
        event Action OnBreakReloading;
        /// <summary>
        /// The gun passes itself as an argument, so one handler can serve several guns and still
        /// tell them apart.
        /// </summary>
        event Action<IGun, FirePhase> OnFirePhaseChanged;

        InGameGunModel GunModel { get; }
        
        GunConfig GunConfig { get; }

        float DamageModificator { get; set; }

        float AmmoCount { get; }
        float AmmoPercent { get; }

        bool IsReloading { get; }
        float ReloadingPercent { get; }

        float DamageRange { get; }

        void SetPhase(FirePhase newPhase);
        void SynchPhase(FirePhase newPhase);

        void SetBulletsCount(int bulletsCount);
        
        ComplexFloatValue FiringSpeedModificator { get; }
        ComplexFloatValue TargetSearchRange { get; }
    
        /// <summary>
        /// Called every frame with the firing state and the direction shots go in.
        /// </summary>
        void Update(bool isFiring, UnityEngine.Vector3 shootDirection);
    }
}
