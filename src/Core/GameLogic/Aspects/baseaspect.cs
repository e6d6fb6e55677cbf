/*
 * Abstract MonoBehaviour base for aspects. Initialize stores the owning object and its config, and
 * GetConfig later casts that config; StartAspect and AllAspectsStarted are overridable hooks with
 * no default work.
 */
using System;

using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;

namespace Core.GameLogic.Aspects {

    /// <summary>
    /// Base aspect for all aspects in game
    /// </summary>
    public abstract class BaseAspect : MonoBehaviour, IAspect, IReleasable
    {
        public AspectConfig AspectConfig { get; private set; }
        
        public Type InterfaceType { get; set; }

        public IGameObject Owner { get; private set; }
        
        public void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            Owner = owner;
            AspectConfig = aspectConfig;
        }

        public virtual void AllAspectsStarted()
        {

        }

        public virtual void StartAspect()
        {

        }

        /// <summary>
        /// Uses an as-cast, so it returns null before Initialize has run or when the stored config
        /// is not a TConfig.
        /// </summary>
        protected TConfig GetConfig<TConfig>() where TConfig : AspectConfig
        {
            return AspectConfig as TConfig;
        }

        public abstract void Release();

        protected virtual void Awake()
        {
            // Starts disabled, so Unity skips its per-frame callbacks until something enables it.
            this.enabled = false;
        }
    }
}
