/*
 * Plays impact sounds where a gun's shots would land, and picks the sound from the groups of the
 * object a raycast hits. Fire phases switch isShooting on and off. While shooting, OnUpdate runs
 * the check (the raycast) and the shot (the sound) on two separate timers. The config can instead
 * run the check inside each shot (IsTypeCheckOnShot), or play the shot on the Shoot phase event
 * (IsTypeShotAtEvent). CheckEvent stores the matched sound group and the hit distance. ShotEvent
 * plays that group's audio at a point rebuilt from the current shot origin and direction. Fog of
 * war, judged from the current target or else the owner, suppresses both.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Visual.Guns;
using Core.Visual.Guns.GunTraces;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public class GunSoundHitEffects : GunVisualPartBase
    {
        public const string LAYER_EFFECTS_HITS = "Effects.Hits";

        /// <summary>
        /// Sound group found by the last check. It is null after a miss, after a hit with no
        /// matching group, or while hidden, and then ShotEvent plays nothing.
        /// </summary>
        private GunSoundHitEffectsConfig.ColliderSoundGroup lastTraceGroup;
        /// <summary>
        /// Distance of the last raycast hit. A later miss does not overwrite it.
        /// </summary>
        private float lastHitDistance;
        private readonly Transform spawnTransform;

        private readonly UpdateTimeout shotTimeout;       // таймер колдауна на следующий трейс
        private readonly UpdateTimeout checkTimeout;       // таймер задержки, чтобы понять куда / куда попадет луч
        private bool isShooting;
        private bool isHidingByFogOfWar;

        private GunSoundHitEffectsConfig Config { get; set; }

        public GunSoundHitEffects(GunSoundHitEffectsConfig config, GunVisualObject gun) : base(gun, config)
        {
            Config = config;

            shotTimeout = new UpdateTimeout(Config.ShotPeriod);
            checkTimeout = new UpdateTimeout(Config.CheckPeriod);

            // Warns when checks on their own timer would run more often than the shots that use
            // their result.
            if (!Config.IsTypeCheckOnShot && Config.CheckPeriod < Config.ShotPeriod)
                Debug.LogWarning("GunSoundHitEffectsConfig: Это как так, это зачем так?\nТы точно хотел настроить проверку чаще чем её использование?");

            spawnTransform = GetTracesSpawnTransform();
        }

        protected override void AfterChangeOwner()
        { }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                case FirePhase.StartFire:
                    checkTimeout.End();
                    shotTimeout.Reset();
                    isShooting = true;
                    break;

                case FirePhase.Shoot:
                    if (Config.IsTypeShotAtEvent)
                        ShotEvent();
                    break;

                case FirePhase.StopFire:
                case FirePhase.StartReloading:
                    isShooting = false;
                    break;

                case FirePhase.FinishReloading:
                case FirePhase.StartAttack:
                case FirePhase.BreakReloading:
                    break;

                // Any phase not listed here logs an error, which is why the no-op phases are
                // listed explicitly.
                default:
                    Debug.LogError("Not implemented FirePhase: " + newPhase);
                    break;
            }
        }

        protected override void OnRelease() => isShooting = false;
        protected override void OnDisableGun() => isShooting = false;

        protected override void OnUpdate()
        {
            if (!isShooting)
                return;

            // In timer mode, checks and shots run independently. A shot therefore plays the group
            // found by the latest check, which can be up to one check period old.
            if (!Config.IsTypeCheckOnShot && checkTimeout.CheckAndReset())
                CheckEvent();

            if (!Config.IsTypeShotAtEvent && shotTimeout.CheckAndReset())
                ShotEvent();
        }

        protected void ShotEvent()
        {
            if (Config.IsTypeCheckOnShot)
                CheckEvent();
            // Both the fog flag and the group come from the last CheckEvent.
            if (!isHidingByFogOfWar && lastTraceGroup != null)
                Client.Game.SoundFactory.PlayOnce(lastTraceGroup.Audio, GetShotHitPoint(), LAYER_EFFECTS_HITS);
        }

        protected virtual void CheckEvent()
        {
            lastTraceGroup = null;
            isHidingByFogOfWar = IsInFogOfWarImitation();
            if (isHidingByFogOfWar)
                return;
            var screenRay = new Ray(GetShotPoint(), GetShotDirection());
            // The ray length is CheckDistance when it is positive, otherwise the gun's damage
            // range. For example, CheckDistance 0 and DamageRange 30 give a 30-unit ray.
            if (Physics.Raycast(screenRay, out var hit, GetShotDistance()))
            {
                var hitObj = hit.transform.GetComponent<Shared.GameLogic.GameObjects.IGameObject>();
                lastHitDistance = hit.distance;
                if (hitObj != null)
                {
                    // The first group in config order whose targeting group shares any group with
                    // the hit object wins. Null entries and entries without a targeting group are
                    // skipped.
                    foreach (var group in Config.GroupsSounds)
                        if (group != null && group.TargetingGroup != null && group.TargetingGroup.ContainsAny(hitObj.GetGroups))
                        {
                            lastTraceGroup = group;
                            break;
                        }
                }
            }
        }

        protected bool IsInFogOfWarImitation()
        {
            var target = Owner.GetActiveAspect<IFireControlAspect>()?.CurrentActiveTarget;
            // Uses the fog aspect of the current target when it has one, otherwise the owner's.
            // With neither, visibility counts as false and the hit is treated as hidden.
            var fog = target?.GetActiveAspect<IFogOfWarActorAspect>() ?? Owner.GetActiveAspect<IFogOfWarActorAspect>();
            return !(fog?.IsVisible ?? false);
        }

        /// <summary>
        /// The ray starts at the centre of the owner's collider bounds, not at a muzzle point.
        /// </summary>
        protected Vector3 GetShotPoint() => Gun.Owner.Collider.bounds.center;

        /// <summary>
        /// Falls back to the forward of the traces spawn transform when the owner has no active
        /// face-direction aspect.
        /// </summary>
        protected Vector3 GetShotDirection() =>
            Owner.GetActiveAspect<Shared.GameLogic.Aspects.IFaceDirectionAspect>()?.FaceDirection ?? spawnTransform.forward;

        protected float GetShotDistance() => Config.CheckDistance > 0 ? Config.CheckDistance : Gun.Gun.DamageRange;
        protected Vector3 GetShotTarget() => GetShotPoint() + GetShotDirection().normalized * GetShotDistance();
        /// <summary>
        /// The hit point uses the stored distance along the current origin and direction. If the
        /// owner moved or turned since the check, the sound plays on the new ray; a distance of 12
        /// puts it 12 units from the collider centre.
        /// </summary>
        protected Vector3 GetShotHitPoint() => GetShotPoint() + GetShotDirection().normalized * lastHitDistance;

        protected Transform GetTracesSpawnTransform() => GunTracesControllerBase.GetTracesSpawnTransform(Owner, Gun);
    }
}
