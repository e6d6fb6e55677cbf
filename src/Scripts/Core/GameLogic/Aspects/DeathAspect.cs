/*
 * Tracks the death of the owner on clients. The server calls CallRpcOnDeath or
 * CallRpcOnDeathWithKiller; each client then sets IsDead and raises OnDeath with the owner and the
 * killer, which is null for the plain death RPC. StartAspect sets the object back to alive, and
 * Release marks it dead without raising the event. Exceptions from handlers are caught and logged,
 * so the RPC call does not throw.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit,
                            GameObjectType.Projectile,
                            GameObjectType.Tower,
                            GameObjectType.Aura)]
    public class DeathAspect : BaseNetworkAspect, IDeathAspect
    {
        /// <summary>
        /// Resolves the client game's mode data on every access; used to look up the killer by
        /// network id.
        /// </summary>
        private static global::Core.Shared.GameLogic.GameModes.InGameMode ModeData => global::Core.Client.Game.Data.ModeData;

        /// <summary>
        /// Arguments are the dying owner and the killer.
        /// </summary>
        public event Action<IGameObject, IGameObject> OnDeath;

        private DeathAspectConfig Config { get { return GetConfig<DeathAspectConfig>(); } }
        
        public bool IsDead { get; private set; }

        [ClientRpc]
        public void RpcOnDeath()
        {
            IsDead = true;
            InvokeOnDeath(null);
        }
        
        [ClientRpc]
        public void RpcOnDeathWithKiller(uint killerId)
        {
            IsDead = true;

            // The killer id is resolved through the mode's objects container before the event is
            // raised.
            var killer = ModeData.ObjectsContainer.GetObject(killerId);
            
            InvokeOnDeath(killer);
        }

        public override void StartAspect()
        {
            IsDead = false;
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
        }

        public override void Release()
        {
            // Marks the object dead without raising OnDeath.
            IsDead = true;
        }

        /// <summary>
        /// When a handler throws, the exception is logged and any handlers after it in the
        /// invocation list do not run.
        /// </summary>
        private void InvokeOnDeath(IGameObject killerGameObject)
        {
            try
            {
                if (OnDeath == null) return;
                OnDeath.Invoke(Owner, killerGameObject);
            }
            catch (Exception e)
            {
                Debug.LogError("Проблема при вызове OnDeath: " + e);
            }
        }
        
        #region Network

        private void UNetVersion()
        {

        }

        /// <summary>
        /// Client-side entry for the plain death RPC; it reads no payload, and it logs an error and
        /// returns if no client is active.
        /// </summary>
        protected static void InvokeRpcRpcOnDeath(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcOnDeath called on server.");
                return;
            }
            ((DeathAspect)obj).RpcOnDeath();
        }
        
        /// <summary>
        /// Reads the killer id as a packed uint, in the form CallRpcOnDeathWithKiller writes it.
        /// </summary>
        protected static void InvokeRpcRpcOnDeathWithKiller(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcOnDeathWithKiller called on server.");
                return;
            }
            ((DeathAspect)obj).RpcOnDeathWithKiller(reader.ReadPackedUInt32());
        }


        /// <summary>
        /// Server-side sender: writes a fixed header, the RPC id and netId, with no payload. If no
        /// server is active it logs an error and sends nothing.
        /// </summary>
        public void CallRpcOnDeath()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcOnDeath called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcOnDeath);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(writer, 0, "RpcOnDeath");
        }
        
        /// <summary>
        /// Same layout as CallRpcOnDeath, followed by the packed killer id.
        /// </summary>
        public void CallRpcOnDeathWithKiller(uint killerId)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcOnDeathWithKiller called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcOnDeathWithKiller);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(killerId);
            SendRPCInternal(writer, 0, "RpcOnDeathWithKiller");
        }

        /// <summary>
        /// Each id must match between the Call method that writes it and the registration in the
        /// static constructor.
        /// </summary>
        static int kRpcRpcOnDeath = -1234570093;
        static int kRpcRpcOnDeathWithKiller = -345453084;
        /// <summary>
        /// Registers both client handlers against their ids for this type, so incoming death RPCs
        /// reach the Invoke methods.
        /// </summary>
        static DeathAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(DeathAspect), kRpcRpcOnDeath, InvokeRpcRpcOnDeath);
            NetworkBehaviour.RegisterRpcDelegate(typeof(DeathAspect), kRpcRpcOnDeathWithKiller, InvokeRpcRpcOnDeathWithKiller);
            NetworkCRC.RegisterBehaviour("DeathAspect", 0);
        }

        /// <summary>
        /// Adds no fields of its own and returns whatever the base wrote.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {            bool wroteSyncVar = false;
            bool baseWritten = base.OnSerialize(writer, forceAll);
            return wroteSyncVar || baseWritten;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion Network
        
    }
}
