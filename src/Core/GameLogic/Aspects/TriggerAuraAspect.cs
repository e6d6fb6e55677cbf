/*
 * Holds a switchable aura's state: two sets of affector records, a queued set of objects inside
 * the aura, and enter and exit callbacks. Each record bundles an affector config with its caster
 * and process context. StartAspect copies the config's UpdateDelay into nextUpdateDelay.
 * CopyEvents moves callback subscribers over from an older realization, and Release clears them.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Read-only bundle of one affector config, the object that cast it and the context it was
    /// applied with. It does not override equality, so the HashSets below compare records by
    /// reference.
    /// </summary>
    public class AffectorContextContainer
    {
        public AffectorContextContainer(AffectorConfig config, IGameObject affectorCaster, ProcessContext context)
        {
            AffectorConfig = config;
            AffectorCaster = affectorCaster;
            Context = context;
        }

        public AffectorConfig AffectorConfig { get; }
        public ProcessContext Context { get; }
        public IGameObject AffectorCaster { get; }
    }
    
    public class TriggerAuraAspect : BaseSwitchableAspect, IAuraAspect
    {
        public System.Action<IGameObject> OnObjectEnterAura { get; set; }
        public System.Action<IGameObject> OnObjectExitAura { get; set; }
        private TriggerAuraAspectConfig Config => GetConfig<TriggerAuraAspectConfig>();

        private readonly HashSet<AffectorContextContainer> inAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly HashSet<AffectorContextContainer> updatableAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly QueuedHashSet<IGameObject> objectsInAura = new QueuedHashSet<IGameObject>();

        private float nextUpdateDelay = 0;
        private readonly Dictionary<int, List<IAffector>> impossedAffectors = new Dictionary<int, List<IAffector>>();

        public override void StartAspect()
        {
            nextUpdateDelay = Config.UpdateDelay;
        }

        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            OnObjectEnterAura = null;
            OnObjectExitAura = null;
        }

        /// <summary>
        /// Takes the enter and exit delegates from the previous realization so handlers subscribed
        /// there fire from this one. It assigns rather than combines, so handlers already on this
        /// instance are replaced.
        /// </summary>
        public override void CopyEvents(IAspect oldRealization)
        {
            var aspect = oldRealization.Cast<IAuraAspect>();
            OnObjectEnterAura = aspect.OnObjectEnterAura;
            OnObjectExitAura = aspect.OnObjectExitAura;
        }

        /// <summary>
        /// Each call wraps the arguments in a new record, so adding the same affector, caster and
        /// context twice stores two entries.
        /// </summary>
        public void AddInAuraAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            inAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        public void AddUpdatableAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            updatableAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }
    }
}
