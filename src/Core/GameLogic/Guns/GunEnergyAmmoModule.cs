/*
 * Treats the gun's AmmoCount as an energy pool that shots drain and time refills. OnShot subtracts
 * a fixed cost or, when the pool can't cover it, empties it, flags reloading and sets a penalty
 * deadline. Update then refills at a per-second rate measured from lastUpdateTime once that
 * deadline has passed.
 */
using Shared.Models;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
        fileName = "GunEnergyAmmoModuleConfig",
        menuName = "Configs/GunsConfigs/AmmoModules/Energy Ammo",
        order = 1)]
    [System.Serializable]
    public class GunEnergyAmmoModuleConfig : GunAmmoModuleConfig
    {
        [SerializeField] public float EnergyRegenerationValue;
        [SerializeField] public float EnergyPerShot;
        [SerializeField] public float MinEnergyForShot;
        [SerializeField] public float EmptyEnergyPenaltyTime;

        public override GunAmmoModule Create(IGun gun, InGameGunModel gunModel)
        {
            return new GunEnergyAmmoModule(this, gun, gunModel);
        }
    }

    public class GunEnergyAmmoModule : GunAmmoModule
    {
        private readonly float energyRegenerationValue;
        private readonly float emptyEnergyPenaltyTime;
        private readonly float energyPerShot;
        private readonly float minEnergyForShot;
        private float regenerationBlockingTime;
        private float lastUpdateTime;

        public GunEnergyAmmoModule(GunEnergyAmmoModuleConfig config, IGun gun, InGameGunModel gunModel)
            : base(config, gun, gunModel)
        {
            energyRegenerationValue = config.EnergyRegenerationValue;
            energyPerShot = config.EnergyPerShot;
            minEnergyForShot = config.MinEnergyForShot;
            emptyEnergyPenaltyTime = config.EmptyEnergyPenaltyTime;

            // Starting the clock at construction stops the first Update from crediting energy for
            // all the time since the scene began.
            lastUpdateTime = Time.time;
            regenerationBlockingTime = 0;
        }

        /// <summary>
        /// Both checks matter: with MinEnergyForShot at 0, the second clause still blocks firing on
        /// an empty pool.
        /// </summary>
        public override bool CanShoot => AmmoCount >= minEnergyForShot && AmmoCount > 0;

        public override void OnShot()
        {
            // Strictly greater, so a pool exactly equal to the cost (for example 10 with a cost of
            // 10) goes down the empty branch and triggers the penalty.
            if (AmmoCount > energyPerShot)
            {
                AmmoCount -= energyPerShot;
            }
            else
            {
                AmmoCount = 0;
                regenerationBlockingTime = Time.time + emptyEnergyPenaltyTime;
                IsReloading = true;
            }
        }

        public override void Update(bool isFiring)
        {
            if (Time.time < regenerationBlockingTime)
            {
                // The clock moves on during the penalty, so the blocked span is not credited as
                // regeneration once it ends.
                lastUpdateTime = Time.time;
                return;
            }

            if (AmmoCount < MaxBullets)
            {
                // Rate times seconds since the last update; for example, rate 20 and 0.05 s
                // elapsed add 1, and the result is clamped to MaxBullets.
                AmmoCount = Mathf.Clamp(AmmoCount + energyRegenerationValue * (Time.time - lastUpdateTime), 0, MaxBullets);
                IsReloading = false;
            }

            lastUpdateTime = Time.time;
        }

        public override void SetPhase(Core.Shared.GameLogic.Aspects.FireAspects.FirePhase newPhase)
        {
        }
    }
}
