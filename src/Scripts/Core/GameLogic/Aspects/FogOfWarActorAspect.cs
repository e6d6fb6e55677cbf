/*
 * Decides on each client whether a networked object is visible to the local player's team, and
 * carries a synced invisibility flag. Visibility arrives as a packed int, either in the serialized
 * aspect state or via the RpcForceSynch client call. Each arrival is tested against the current
 * user's team with SerializedVisibleDictionaryHasTeam to set IsVisible, which raises
 * OnVisibleChanged only on a real change. IsInvisible is registered for syncing and seeded from
 * config once all aspects have started, and its changes are forwarded through OnInvisibleChanged.
 */
using System;
using Core;
using Core.Shared.FogOfWar;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using UnityEngine.Networking;
using Random = System.Random;


namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(
        GameObjectType.Unit,
        GameObjectType.SceneObject,
        GameObjectType.Tower,
        GameObjectType.Projectile,
        GameObjectType.Aura)]
    public class FogOfWarActorAspect : BaseNetworkAspect, IFogOfWarActorAspect
    {
        private const float UPDATE_POSITION_DISTANCE = 0.1f;
        private const float FLOAT_COMPARE_DELTA = 0.1f;

        public global::Core.Shared.ComplexValue.ComplexBoolValue IsInvisible { get; } = new global::Core.Shared.ComplexValue.ComplexBoolValue();

        private global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarActorAspectConfig Config => GetConfig<global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarActorAspectConfig>();
        /// <summary>
        /// Read from the current client user on every access, so the local user's team is taken
        /// fresh at each visibility update.
        /// </summary>
        private global::Core.Team userTeam
        {
            get
            {
                return global::Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            }
        }

        public Action<bool> OnVisibleChanged { get; set; }
        public Action<bool> OnInvisibleChanged { get; set; }

        private byte networkMask; 
        private const byte hashSetBit = 1 << 0; 
        /// <summary>
        /// Last received visibility int, kept so IsVisible is recomputed from the same value the
        /// server sent.
        /// </summary>
        private int hashSetInt;

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                if (isVisible == value) return;
                
                isVisible = value;
                OnVisibleChanged?.Invoke(isVisible);
            }
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(IsInvisible);

            // Subscribed here, before AllAspectsStarted seeds the value from config.
            IsInvisible.OnChangeValue += OnIsInvisibleValueChanged;
        }

        public void OnIsInvisibleValueChanged(bool isInvisible)
        {
            OnInvisibleChanged?.Invoke(isInvisible);
        }

        public override void StartAspect()
        {
        }

        public override void AllAspectsStarted()
        {
            IsInvisible.InitializeValue(Config.IsInvisible, Owner.UserId);
        }

        public override void Release()
        {
            IsInvisible.Release();
        }

        /// <summary>
        /// The initial state always carries the int. Delta updates begin with a dirty byte and
        /// include the int only when bit 0 is set.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                hashSetInt = reader.ReadInt32(); 
                IsVisible = hashSetInt.SerializedVisibleDictionaryHasTeam(userTeam);
            }
            else
            {
                var dirtyMask = reader.ReadByte();
                if (IsBitSerialized(hashSetBit, dirtyMask)) 
                {
                    hashSetInt = reader.ReadInt32(); 
                    IsVisible = hashSetInt.SerializedVisibleDictionaryHasTeam(userTeam);
                }
            }
        }

        [ClientRpc]
        // ReSharper disable once InconsistentNaming
        protected void RpcForceSynch(int hashMask)
        {
            hashSetInt = hashMask;

            IsVisible = hashSetInt.SerializedVisibleDictionaryHasTeam(userTeam);
        }

        #region Network

        /// <summary>
        /// Reads the payload as a packed unsigned int and casts it to int, so the sender must write
        /// it packed. If no client is active, it logs and returns.
        /// </summary>
        protected static void InvokeRpcRpcForceSynch(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC RpcForceSynch called on server.");
                return;
            }
            ((FogOfWarActorAspect)obj).RpcForceSynch((int)reader.ReadPackedUInt32());
        }

        static int kRpcRpcForceSynch = 1893272505;
        /// <summary>
        /// Registers the invoker under kRpcRpcForceSynch so RpcForceSynch calls are dispatched to
        /// it, and registers the behaviour name with NetworkCRC.
        /// </summary>
        static FogOfWarActorAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(FogOfWarActorAspect), kRpcRpcForceSynch, InvokeRpcRpcForceSynch);
            NetworkCRC.RegisterBehaviour("FogOfWarActorAspect", 0);
        }

        #endregion Network
    }
}
