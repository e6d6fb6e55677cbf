/*
 * Simulates building a tutorial tower over a configured time. AllAspectsStarted switches the
 * owner's visual to the buildable visual and loads the build time. It then raises OnBeginCreation
 * and cuts part of the current health. Update counts the time down and hands the cut health back
 * bit by bit. At zero it sets IsFullyCreated, raises OnFullyCreated and disables itself. The swing
 * animation reads IsFullyCreated to hold still during the build.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialBuildableTowerAspect : BaseAspect, IBuildableObjectAspect
    {
        /// <summary>
        /// Seconds left in the build; TotalCreationTime keeps the starting value.
        /// </summary>
        public float CreationTime { get; private set; }
        public bool IsFullyCreated { get; private set; }
        public float TotalCreationTime { get; private set; }

        public Action OnBeginCreation { get; set; }
        public Action OnFullyCreated { get; set; }

        /// <summary>
        /// Per-second restore rate; it stays 0 with no health aspect or no build time, so Update
        /// restores nothing.
        /// </summary>
        private float healthValue;
        private IHealthAspect healthAspect;

        private TutorialBuildableTowerAspectConfig Config => GetConfig<TutorialBuildableTowerAspectConfig>();

        public override void AllAspectsStarted()
        {
            Owner.SetActiveAspect<IVisualAspect, BuildableObjectVisualAspect>();
            TotalCreationTime = Config.CreationTime;
            CreationTime = Config.CreationTime;
            // This fires inside AllAspectsStarted, so only handlers assigned before that point see
            // it.
            OnBeginCreation?.Invoke();
            healthAspect = Owner.GetActiveAspect<IHealthAspect>();
            if (healthAspect != null)
            {
                // DecreathHealthPercentage is used as a fraction: 0.25 of 240 health cuts 60.
                var cutHealth = healthAspect.CurrentHealth * Config.DecreathHealthPercentage;
                // Health to restore per second so the cut is regained over the build, e.g.
                // 60 over 8 s gives 7.5 per second. With no build time nothing is cut.
                if (TotalCreationTime > 0)
                {
                    healthAspect.DealDamage(cutHealth);
                    healthValue = cutHealth / TotalCreationTime;
                }
            }
        }

        private void Update()
        {
            if (IsFullyCreated)
            {
                return;
            }

            CreationTime -= Time.deltaTime;

            if (healthAspect != null)
            {
                // This deals negative damage of one frame's share of healthValue. The shares over
                // the build sum to about the health that was cut.
                healthAspect.DealDamage(-Time.deltaTime * healthValue);
            }

            // A build time of 0 or less completes on the first Update.
            if (CreationTime <= 0)
            {
                IsFullyCreated = true;
                OnFullyCreated?.Invoke();
                enabled = false; // К черту Update
            }
        }

        public override void Release()
        {
        }
    }
}
