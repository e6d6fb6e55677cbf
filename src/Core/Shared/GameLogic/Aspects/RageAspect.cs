/*
 * Keeps a unit's rage, with the rage rates held as ComplexFloatValues filled from RageAspectConfig
 * for the owner's user. InitializeSerializableVariables registers current rage, max rage and the
 * per-iteration change with AddNewVariable and hooks change notification. StartAspect then loads
 * the configured values and resets rage to 0, and Release frees the complex values. Every write to
 * CurrentRage is clamped to the range 0 to MaxRage, and each change is passed on to OnRageChanged.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class RageAspect : BaseNetworkAspect,
        IRageAspect
    {
        private const float RageUpdateDelay = 0.2f;
        /// <summary>
        /// These defaults hold until StartAspect loads the configured values.
        /// </summary>
        private readonly ComplexFloatValue maxRage = new ComplexFloatValue(100);
        private readonly ComplexFloatValue changingRagePerIteration = new ComplexFloatValue(1);
        private readonly ComplexFloatValue ragePerDealingDamage = new ComplexFloatValue(1);
        private readonly ComplexFloatValue ragePerDealingHeal = new ComplexFloatValue(1);
        private readonly ComplexFloatValue ragePerReceivedDamage = new ComplexFloatValue(1);
        private readonly SerializableFloat currentRage = new SerializableFloat(0);
        
        private float rageUpdateTimeout;
        private bool giveRageByDealingDamage;
        private float giveRageDelay;
        
        private RageAspectConfig Config => GetConfig<RageAspectConfig>();

        public Action<float> OnRageChanged { get; set; }

        public ComplexFloatValue MaxRage => maxRage;
        public ComplexFloatValue ChangingRagePerIteration => changingRagePerIteration;
        public ComplexFloatValue RagePerDealingDamage => ragePerDealingDamage;
        public ComplexFloatValue RagePerDealingHeal => ragePerDealingHeal;
        public ComplexFloatValue RagePerReceivedDamage => ragePerReceivedDamage;

        /// <summary>
        /// Example: with MaxRage 100, setting 130 stores 100 and setting -5 stores 0; writing the
        /// value already held is skipped.
        /// </summary>
        public float CurrentRage {
            get => currentRage.CurrentValue;
            set
            {
                var clampValue = Mathf.Clamp(value, 0, maxRage.CurrentValue);
                if (currentRage.CurrentValue.Equals(clampValue))
                    return;
                currentRage.CurrentValue = clampValue;
            }
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(currentRage);
            // Subscribed here so every later change of the value reaches OnRageChanged through
            // OnChangeRage.
            currentRage.OnChangeValue += OnChangeRage;
            AddNewVariable(maxRage);
            AddNewVariable(changingRagePerIteration);
        }

        public override void StartAspect()
        {
            // Max rage must be loaded before rage is reset, since the CurrentRage setter clamps
            // against it.
            Config.MaxRage.InitializeValue(maxRage, Owner.UserId);
            Config.ChangingRagePerIteration.InitializeValue(changingRagePerIteration, Owner.UserId);
            Config.RagePerDealingDamage.InitializeValue(ragePerDealingDamage, Owner.UserId);
            Config.RagePerDealingHeal.InitializeValue(ragePerDealingHeal, Owner.UserId);
            Config.RagePerReceivedDamage.InitializeValue(ragePerReceivedDamage, Owner.UserId);
            
            CurrentRage = 0;
        }

        public override void AllAspectsStarted() { }

        public override void Release()
        {
            maxRage.Release();
            changingRagePerIteration.Release();
            ragePerDealingDamage.Release();
            ragePerDealingHeal.Release();
            ragePerReceivedDamage.Release();
        }

        /// <summary>
        /// A SystemException from a listener is logged rather than rethrown, so it does not escape
        /// into the code that changed the value.
        /// </summary>
        private void OnChangeRage(float newValue)
        {
            try
            {
                OnRageChanged?.Invoke(newValue);
            }
            catch (SystemException e)
            {
                Debug.LogError("Траблы калбека OnRageChanged\n" + e);
            }
        }
    }
}
