/*
 * Tracks health for networked units and towers. Max health, extra health, a miss-chance modifier
 * and a damage flag are synced complex values. Current health is clamped to the current max and
 * announced through OnHealthChange only when it really changes. StartAspect seeds the values from
 * config and fills health to max. Clients receive current health either in the serialized aspect
 * state or through the RpcCurrentHealth client call, whose handler the static constructor
 * registers.
 */
using System;
using JetBrains.Annotations;
using Core.GameLogic.Aspects.HealthAspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;


namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class HealthAspect : BaseNetworkAspect, IHealthAspect
    {
        [SerializeField] private float currentHealth;

        public virtual Core.Shared.ComplexValue.ComplexFloatValue MaxHealth { get; protected set; } = new Core.Shared.ComplexValue.ComplexFloatValue(1f);

        public Core.Shared.ComplexValue.ComplexFloatValue ChanceMissModificator { get; } = new ComplexFloatValue();

        public Core.Shared.ComplexValue.ComplexFloatValue ExtraHealth { get; } = new ComplexFloatValue();
        public Core.Shared.ComplexValue.ComplexBoolValue IsDealDamage { get; } = new ComplexBoolValue(true);

        private Core.Shared.GameLogic.Aspects.Configs.HealthAspectConfig Config => GetConfig<Core.Shared.GameLogic.Aspects.Configs.HealthAspectConfig>();

        /// <summary>
        /// Fraction of the current max, e.g. 25 of 100 gives 0.25.
        /// </summary>
        public float HealthPercent => CurrentHealth / MaxHealth.CurrentValue;

        public Action<float> OnHealthChange { get; set; }

        public float CurrentHealth
        {
            get => currentHealth;
            protected set
            {
                // Clamped before comparing: with a max of 100, setting 150 stores 100, and if
                // health is already 100 no event fires.
                value = Mathf.Clamp(value, 0, MaxHealth.CurrentValue);

                // Differences no larger than float.Epsilon count as no change and raise no event.
                if (Math.Abs(currentHealth - value) > float.Epsilon)
                {
                    currentHealth = value;
                    OnHealthChange?.Invoke(value);
                }
            }
        }

        
        private byte networkMask; 
        private const byte HealthBit = 1 << 0; 

        public override void StartAspect()
        {
            IsDealDamage.InitializeValue(Config.IsDealDamage, Owner.UserId);
            MaxHealth.InitializeValue(Config.MaxHealth, Owner.UserId);
            ExtraHealth.InitializeValue(Config.ExtraHealth, Owner.UserId);
            // Must follow MaxHealth initialization because the setter clamps to
            // MaxHealth.CurrentValue; run earlier, it would clamp to the default 1.
            CurrentHealth = MaxHealth.CurrentValue;
        }

        /// <summary>
        /// Registers the complex values synced with the aspect; current health is not among them
        /// and is read separately in OnDeserializeAspect.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            AddNewVariable(MaxHealth);
            AddNewVariable(ChanceMissModificator);
            AddNewVariable(IsDealDamage);
            AddNewVariable(ExtraHealth);
        }

        public override void Release()
        {
            MaxHealth.Release();
            IsDealDamage.Release();
            ExtraHealth.Release();
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // The initial state always carries the health float. Later updates start with a dirty
            // byte, and the float follows only when bit 0 is set; a mask of 0 reads nothing more.
            if (isInitialState)
            {
                CurrentHealth = reader.ReadSingle();
            }
            else
            {
                var dirtyMask = reader.ReadByte();
                if (IsBitSerialized(HealthBit, dirtyMask)) 
                {
                    CurrentHealth = reader.ReadSingle();
                }
            }
        }

        public virtual void DealDamage(float value)
        {
            
        }
        [ClientRpc]
        [UsedImplicitly]
        // ReSharper disable once InconsistentNaming
        private void RpcCurrentHealth(float currentSetHealth)
        {
            CurrentHealth = currentSetHealth;
        }

        #region Network

        /// <summary>
        /// Decodes one float from the RPC payload and applies it. On a process with no active
        /// client, it logs and returns without reading.
        /// </summary>
        protected static void InvokeRpcRpcCurrentHealth(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCurrentHealth called on server.");
                return;
            }
            ((HealthAspect)obj).RpcCurrentHealth(reader.ReadSingle());
        }

        static int kRpcRpcCurrentHealth = -1128728586;
        /// <summary>
        /// Registers the invoker under kRpcRpcCurrentHealth so incoming RpcCurrentHealth calls
        /// reach it, and registers the behaviour name with NetworkCRC.
        /// </summary>
        static HealthAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(HealthAspect), kRpcRpcCurrentHealth, InvokeRpcRpcCurrentHealth);
            NetworkCRC.RegisterBehaviour("HealthAspect", 0);
        }

        #endregion Network
    }
}
