/*
 * Tracks a tutorial unit's rage. All gains go through AddRage, which accepts them only while
 * enabled, caps the total at the configured maximum and reports the new value through
 * OnRageChanged. AllAspectsStarted sets that maximum from the config and, for the player's unit,
 * hands the owner to the tutorial abilities controller singleton.
 */
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.Shared;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects.ClientSideTutorials.Aspects
{
    public class TutorialRageAspect : BaseAspect, Core.Shared.GameLogic.Aspects.IRageAspect
    {
        /// <summary>
        /// Defaults to false, so AddRage ignores every gain until something sets this to true.
        /// </summary>
        public bool IsAbleToReceiveRage;

        public ComplexFloatValue MaxRage { get; private set; }

        private TutorialRageAspectConfig Config => GetConfig<TutorialRageAspectConfig>();

        float currentRage;
        public float CurrentRage
        {
            get { return currentRage; }
            set
            {
                currentRage = value;
            }
        }

        public Action<float> OnRageChanged { get; set; }

        public override void Release()
        {

        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            
        }

        public ComplexFloatValue ChangingRagePerIteration { get; }

        

        public override void AllAspectsStarted()
        {
            // AddRage reads MaxRage.BaseValue, so rage can only be added after this has run.
            MaxRage = new ComplexFloatValue(Config.MaxRage, true);
            if (Config.IsPlayer)
            {
                global::ClientSideTutorials.Scripts.Tutorial.Elements.TutorialAbilitiesController.Instance.SetUnit(Owner);
            }

        }

        /// <summary>
        /// Worked example: current 90, max 100, AddRage(25) gives 115, which is cut back to 100,
        /// and listeners then receive 100.
        /// </summary>
        public void AddRage(float value)
        {
            if (!IsAbleToReceiveRage)
                return;

            CurrentRage += value;

            if (CurrentRage > MaxRage.BaseValue)
            {
                CurrentRage = MaxRage.BaseValue;
            }
                
            OnRageChanged?.Invoke(CurrentRage);
        }
    }
}
