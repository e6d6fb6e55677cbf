using Core.GameLogic.Guns;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Shared.UnityHelpers.NetworkExtension;
using Shared.UnityHelpers;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Local health for tutorial units, filled from config at start.
    /// </summary>
    public class TutorialHealthAspect : HealthAspect
    {
        private TutorialHealthAspectConfig Config => GetConfig<TutorialHealthAspectConfig>();
        public override void Release()
        {
        }

        /// <summary>
        /// A unit whose config marks it invincible keeps its health; otherwise the damage is
        /// subtracted, and the health setter keeps the result between 0 and the maximum. Either
        /// way every hit raises OnHealthChange with the current health.
        /// </summary>
        public override void DealDamage(float value)
        {
            if (!Config.IsInvincible)
                CurrentHealth -= value;

            OnHealthChange?.Invoke(CurrentHealth);
        }

        /// <summary>
        /// Both maximum and current health come from the config, so a unit starts at full health.
        /// </summary>
        public override void StartAspect()
        {
            MaxHealth = new ComplexFloatValue(Config.MaxHealth);

            CurrentHealth = Config.MaxHealth;
        }

        public override void AllAspectsStarted()
        {
        }

        public override ComplexFloatValue MaxHealth { get; protected set; }

        #region UNET Methods

        private void UNetVersion()
        {
            
        }


        #endregion
        
        #region UNET Methods

        /// <summary>
        /// Adds nothing to the base serialization; only the base state is written and read.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool somethingDirty = false;

            somethingDirty |= base.OnSerialize(writer, forceAll);

            return somethingDirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
