/*
 * Network-synchronised counterpart of BaseAspect, split over two partial declarations. It stores
 * owner and config the same way and starts disabled. Its deserialization reads aspect data after
 * the base serializer's data and logs failures instead of throwing them.
 */
using System;

using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.GameLogic.Aspects.Configs;
using Debug = UnityEngine.Debug;

// ReSharper disable once CheckNamespace
namespace Core.Shared.GameLogic.Aspects
{
    public abstract partial class BaseNetworkAspect : NetworkBehaviourSmartSerializer, INetworkAspect
    {
        private IGameObject _owner;

        public Action<INetworkAspect> OnReceivedInitNetworkData { get; set; }

        public IGameObject Owner
        {
            get { return _owner; }
            private set { _owner = value; }
        }

        public Type InterfaceType { get; set; }

        public AspectConfig AspectConfig { get; private set; }

        public virtual void StartAspect()
        {

        }

        public virtual void AllAspectsStarted()
        {
           
        }

        public override void InitializeSerializableVariables()
        {
            
        }

        /// <summary>
        /// Tests one flag in a bit mask: bit 0x04 is set in mask 0x05 but not in mask 0x03.
        /// </summary>
        protected bool IsBitSerialized(byte bit, byte mask)
        {
            if ((mask & bit) != 0)
            {
                return true;
            }
            return false;
        }

        protected virtual void Awake()
        {
            this.enabled = false;
        }

        public abstract void Release();

        /// <summary>
        /// Virtual here, unlike in BaseAspect; an override that skips this base call leaves Owner
        /// and AspectConfig unset.
        /// </summary>
        public virtual void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            Owner = owner;
            AspectConfig = aspectConfig;
        }

        /// <summary>
        /// A direct cast, so a config of the wrong type throws InvalidCastException, while a null
        /// config returns null.
        /// </summary>
        protected TConfig GetConfig<TConfig>() where TConfig : AspectConfig
        {
            return (TConfig)AspectConfig;
        }
    }



    public abstract partial class BaseNetworkAspect : IAspect, ISerializer, Core.GameLogic.IReleasable
    {
        /// <summary>
        /// Every aspect keeps the same wire layout: base data, then an initial-state flag, then the
        /// aspect's own data; the aspects' overrides pass on to this one.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool isInitialState)
        {
            try
            {
                base.OnDeserialize(reader, isInitialState);
                bool needAspectDeserialization = true;
                // On an initial-state read, a leading boolean says whether aspect data follows;
                // otherwise the aspect data is always read.
                if (isInitialState)
                {
                    needAspectDeserialization = reader.ReadBoolean();
                }

                if (needAspectDeserialization)
                {
                    OnDeserializeAspect(reader, isInitialState);
                }
            }
            catch (SystemException exception)
            {
                // The exception does not propagate; the log names the scene object and the aspect
                // type.
                Debug.LogError(String.Format("ALARM ALARM ALARM!!! НЕВЕРОЯТНО ВАЖНАЯ ОШИБКА!!! Ошибка десериализации на объекте {0}, внутри аспекта {1}\n", gameObject.name, GetType()) + exception);
            }
        }

        /// <summary>
        /// Hook for subclasses to read their own fields, called after the base data and only when
        /// the initial-state flag allows it.
        /// </summary>
        protected virtual void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
        }
    }
}
