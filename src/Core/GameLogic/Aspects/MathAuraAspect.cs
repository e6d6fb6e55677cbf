/*
 * Holds the aura's enter and exit callbacks. It also collects affector configs, each packed with
 * its caster and process context, into two sets: one for affectors applied while an object is
 * inside the aura and one for periodically updated affectors. StartAspect seeds the update delay
 * from config. Release drops both callbacks. CopyEvents takes them over from a previous
 * realization of the aura aspect, so subscribers carry over when the aspect is swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.UnityHelpers;
using Shared.UnityHelpers.Collections;
using UnityEngine;


namespace Core.GameLogic.Aspects
{
    public class MathAuraAspect : BaseSwitchableAspect, IAuraAspect
    {
        public Action<IGameObject> OnObjectEnterAura { get; set; }

        public Action<IGameObject> OnObjectExitAura { get; set; }

        private MathAuraAspectConfig Config => GetConfig<MathAuraAspectConfig>();

        /// <summary>
        /// Seeded from Config.UpdateDelay in StartAspect.
        /// </summary>
        private float nextUpdateDelay;

        private readonly HashSet<AffectorContextContainer> inAuraAffectors = new HashSet<AffectorContextContainer>();

        private readonly HashSet<AffectorContextContainer> updatableAuraAffectors =
            new HashSet<AffectorContextContainer>();

        private readonly QueuedHashSet<IGameObject> objectsInAura = new QueuedHashSet<IGameObject>();

        private readonly Dictionary<int, List<IAffector>> impossedAffectors = new Dictionary<int, List<IAffector>>();

        public override void StartAspect()
        {
            nextUpdateDelay = Config.UpdateDelay;
        }

        public override void AllAspectsStarted()
        {
        }

        /// <summary>
        /// Nulls both delegates, so subscribers reach a new realization only if its CopyEvents read
        /// them before this runs.
        /// </summary>
        public override void Release()
        {
            OnObjectEnterAura = null;
            OnObjectExitAura = null;
        }

        public void AddInAuraAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            inAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        public void AddUpdatableAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            updatableAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }
        
        /// <summary>
        /// Casts the old realization to IAuraAspect and copies the delegate references, so the old
        /// aspect must implement that interface.
        /// </summary>
        public override void CopyEvents(IAspect oldRealization)
        {
            var oldAura = oldRealization.Cast<IAuraAspect>();
            OnObjectEnterAura = oldAura.OnObjectEnterAura;
            OnObjectExitAura = oldAura.OnObjectExitAura;
        }
    }
}
