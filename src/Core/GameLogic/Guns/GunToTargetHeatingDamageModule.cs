/*
 * A to-target gun whose damage climbs from MinDamage toward MaxDamage while isDealDamage is set,
 * and falls back after a delay. Both bounds are scaled once by DamageModificatorValue at
 * construction. Update, called with isFiring, moves currentDamage up or down one step per elapsed
 * Tick, measured with Time.deltaTime.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunToTargetHeatingDamageModuleConfig",
         menuName = "Configs/GunsConfigs/DamageModules/GunToTargetHeatingDamageModuleConfig",
         order = 1)]
    [Serializable]
    public class GunToTargetHeatingDamageModuleConfig : GunToTargetDamageModuleConfig
    {
        [Tooltip("минимальное значение пушки - без разогрев")]
        [SerializeField] public float MinDamage;
        [Tooltip("Максимальное значение, до которого можно разогреться")]
        [SerializeField] public float MaxDamage;
        /// <summary>
        /// This is in seconds, because Update subtracts Time.deltaTime from it.
        /// </summary>
        [Tooltip("Время раз в которое будет спадать нагрев или набираться")]
        [SerializeField] public float Tick;
        [Tooltip("значение на которое пушка будет нагреваться за один Tick")]
        [SerializeField] public float ValuePerHeatingTick;
        [Tooltip("значение на которое пушка будет остывать за один Tick")]
        [SerializeField] public float ValuePerTickFreeze;
        [Tooltip("делей до начала снижения урона")]
        [SerializeField] public float DelayToDecrease;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunToTargetHeatingDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunToTargetHeatingDamageModule : GunToTargetDamageModule
    {
        private GunToTargetHeatingDamageModuleConfig config;
        private float minDamage;
        private float maxDamage;
        private float currentDamage;
        private float tick;
        private bool isDealDamage;
        private float delayToDecrease;
        private float damageModificatorBot;

        public GunToTargetHeatingDamageModule(GunToTargetHeatingDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
            tick = config.Tick;
            // Scaling happens only here, so a later change to DamageModificatorValue does not move
            // the bounds; for example, a MinDamage of 10 with a value of 1.5 gives 15. The
            // per-tick steps are added unscaled.
            minDamage = config.MinDamage * DamageModificatorValue.CurrentValue;
            maxDamage = config.MaxDamage * DamageModificatorValue.CurrentValue;
            currentDamage = minDamage;
            delayToDecrease = config.DelayToDecrease;
            damageModificatorBot = damageModificator;
        }

        public override void Update(bool isFiring)
        {
            if (isDealDamage)
            {
                // When the tick runs out, this branch adds one heating step, restarts the tick,
                // clears isDealDamage so that another hit is needed to heat again, and resets the
                // cooling delay.
                tick -= Time.deltaTime;
                if (tick <= 0)
                {
                    // The check runs before the step is added, so the value can overshoot: with a
                    // maximum of 20, a value of 18 and a step of 5 gives 23, and the next heating
                    // tick clamps it back to 20.
                    if (currentDamage < maxDamage)
                    {
                        currentDamage += config.ValuePerHeatingTick;
                    }
                    else
                    {
                        currentDamage = maxDamage;
                    }

                    tick = config.Tick;
                    isDealDamage = false;
                    delayToDecrease = config.DelayToDecrease;
                }
            }
            else
            {
                // Cooling waits for the delay to run out and then steps down once per tick. The
                // tick counter is shared with heating, and only the heating branch resets the
                // delay.
                delayToDecrease -= Time.deltaTime;
                if (delayToDecrease <= 0)
                {
                    tick -= Time.deltaTime;
                    if (tick <= 0)
                    {
                        // This overshoots in the same way as heating: with a minimum of 10, a
                        // value of 12 and a step of 5 gives 7, which is raised back to 10 on the
                        // following tick.
                        if (currentDamage > minDamage)
                        {
                            currentDamage -= config.ValuePerTickFreeze;
                        }
                        else
                        {
                            currentDamage = minDamage;
                        }

                        tick = config.Tick;
                    }
                }
            }
        }
    }
}
