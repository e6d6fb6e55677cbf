/*
 * Keeps, on the client, the affectors imposed on a unit or tower, grouped by AffectorConfig and
 * told apart within each group by affector hash. The server reaches it through two RPCs, impose
 * and dispose, and through the initial spawn state, which replaces the whole set; these go through
 * ClientImposeAffector and ClientDisposeAffector. Update ticks every affector each frame, and
 * Release disposes them all. Listeners hear each addition and removal through OnAddAffector and
 * OnRemoveAffector, and configs that implement IAffectorClientCallback are told of each start and
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class ReceiveAffectorAspect : BaseNetworkAspect,
        IReceiveAffectorAspect
    {
        public Action<IAffector> OnAddAffector { get; set; }
        public Action<IAffector> OnRemoveAffector { get; set; }
        private ReceiveAffectorAspectConfig Config => GetConfig<ReceiveAffectorAspectConfig>();

        /// <summary>
        /// A key is removed once its set is empty, so keys present normally hold at least one
        /// affector.
        /// </summary>
        private readonly Dictionary<AffectorConfig, HashSet<IAffector>> imposedClientAffectors =
            new Dictionary<AffectorConfig, HashSet<IAffector>>();

        /// <summary>
        /// Hands out the live dictionary, not a copy, so callers see and can change the same state.
        /// </summary>
        public Dictionary<AffectorConfig, HashSet<IAffector>> GetImposedClientAffectors => imposedClientAffectors;

        public override void StartAspect()
        {
        }

        public override void AllAspectsStarted() {}

        public override void Release()
        {
            ReleaseAffectors();
        }


        [ClientRpc, UsedImplicitly]
        private void RpcImposeAffector(int affectorConfigId, int affectorHash, uint casterId, int countStackAffectors)
        {
            ClientImposeAffector(affectorConfigId, affectorHash, casterId, countStackAffectors);
        }

        [ClientRpc, UsedImplicitly]
        private void RpcDisposeAffector(int affectorConfigId, int affectorHash)
        {
            ClientDisposeAffector(affectorConfigId, affectorHash);
        }

        [UsedImplicitly]
        private void Update()
        {
            UpdateAffectors();
        }

        /// <summary>
        /// Counts the distinct affectors of this config that are active, or 0 for a config never
        /// imposed or already fully disposed.
        /// </summary>
        public int CountOfAffectors(AffectorConfig affectorConfig)
        {
            if (imposedClientAffectors.ContainsKey(affectorConfig))
            {
                return imposedClientAffectors[affectorConfig].Count;
            }

            return 0;
        }

        public IEnumerable<AffectorConfig> AffectorsEnumerable => imposedClientAffectors.Keys;

        /// <summary>
        /// Resolves the config by id, creates its set on first use and ignores a hash already
        /// present, so a resent impose adds no second instance. Example: imposing config 5 with
        /// hash 42 twice leaves one affector, and the second call does not update its stack count.
        /// </summary>
        protected void ClientImposeAffector(int affectorConfigId, int affectorHash, uint casterId, int countStackAffectors)
        {
            var config = SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>(affectorConfigId);

            if (!imposedClientAffectors.ContainsKey(config))
            {
                imposedClientAffectors.Add(config, new HashSet<IAffector>());
            }

            var currentAffector = imposedClientAffectors[config].FirstOrDefault(x => x.AffectorHash == affectorHash);
            if (currentAffector != null)
            {
                return;
            }

            var newAffector = config.Create(Owner);
            // The hash is assigned before the affector enters the set, since duplicate checks and
            // disposal find affectors by it.
            newAffector.Initialize(affectorHash);
            // Caster id 0 means no caster; otherwise the caster object is looked up and its
            // user-controlled unit is passed to Start, which may be null.
            var caster = casterId == 0 ? null : Client.Game.Data.ModeData.ObjectsContainer.GetObject(casterId);
            imposedClientAffectors[config].Add(newAffector);
            newAffector.Start(Owner, caster?.GetUserControlledUnit());
            // Set after Start, so Start runs before the stack count from the server is applied.
            newAffector.CountStackAffectors = countStackAffectors;
            OnAddAffector?.Invoke(newAffector);

            // Configs that implement the client callback are told of the start here and of the
            // end on removal.
            switch (config)
            {
                case IAffectorClientCallback callback:
                    callback.OnStartAtClient(Owner);
                    break;
            }
        }

        /// <summary>
        /// Reverses ClientImposeAffector: an unknown config or hash is logged and ignored;
        /// otherwise the affector is disposed and removed, its empty group is dropped, and then
        /// listeners and the config callback are told.
        /// </summary>
        protected void ClientDisposeAffector(int affectorConfigId, int affectorHash)
        {
            var config = SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>(affectorConfigId);

            if (!imposedClientAffectors.ContainsKey(config))
            {
                Debug.LogError($"Обнаружена попытка удалить аффектор, который не был добавлен! config: {config.name}");
                return;
            }
            
            var currentAffector = imposedClientAffectors[config].FirstOrDefault(x => x.AffectorHash == affectorHash);
            if (currentAffector == null)
            {
                Debug.LogError("null affector??");
                return;
            }

            currentAffector.Dispose();
            imposedClientAffectors[config].Remove(currentAffector);
            if (imposedClientAffectors[config].Count <= 0)
            {
                imposedClientAffectors.Remove(config);
            }

            OnRemoveAffector?.Invoke(currentAffector);
            switch (config)
            {
                case IAffectorClientCallback callback:
                    callback.OnEndAtClient(Owner);
                    break;
            }
        }

        protected void UpdateAffectors()
        {
            foreach (var pair in imposedClientAffectors)
            {
                if (pair.Value.Count <= 0)
                {
                    continue;
                }

                foreach (var affector in pair.Value)
                {
                    affector.Update();
                }
            }
        }

        /// <summary>
        /// The sets are copied and the dictionary cleared before any Dispose, so handlers that run
        /// during removal already see no affectors; the end callback comes from each affector's own
        /// Config.
        /// </summary>
        protected void ReleaseAffectors()
        {
            var affectors = new List<HashSet<IAffector>>(imposedClientAffectors.Values);
            imposedClientAffectors.Clear();
            foreach (var pair in affectors)
            {
                foreach (var affector in pair)
                {
                    affector.Dispose();
                    OnRemoveAffector?.Invoke(affector);
                    switch (affector.Config)
                    {
                        case IAffectorClientCallback callback:
                            callback.OnEndAtClient(Owner);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Only the initial state carries affectors, and later updates are ignored. The current set
        /// is released first, with failures logged so the rebuild still runs. Then a byte count is
        /// read, allowing at most 255 entries, each holding a config id, hash, caster id and stack
        /// count in that order.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool initialState)
        {
            if (!initialState)
            {
                return;
            }

            try
            {
                ReleaseAffectors();
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex);
            }
            var countAffectors = reader.ReadByte();
            for (var i = 0; i < countAffectors; i++)
            {
                var affectorConfigId = reader.ReadInt32();
                var affectorHash = reader.ReadInt32();
                var casterId = reader.ReadUInt32();
                var countStackAffectors = reader.ReadInt32();
                ClientImposeAffector(affectorConfigId, affectorHash, casterId, countStackAffectors);
            }
        }

        #region Network

        /// <summary>
        /// Reads four packed values in parameter order and casts three of them to int; when no
        /// client is active it only logs.
        /// </summary>
        protected static void InvokeRpcRpcImposeAffector(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcImposeAffector called on server.");
                return;
            }
            ((ReceiveAffectorAspect)obj).RpcImposeAffector((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcDisposeAffector(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDisposeAffector called on server.");
                return;
            }
            ((ReceiveAffectorAspect)obj).RpcDisposeAffector((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        static int kRpcRpcImposeAffector = -834231976;
        static int kRpcRpcDisposeAffector = -1503374264;
        /// <summary>
        /// Registers both RPC handlers under their ids with NetworkBehaviour when the type is first
        /// used, so incoming calls reach the Invoke methods above.
        /// </summary>
        static ReceiveAffectorAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(ReceiveAffectorAspect), kRpcRpcImposeAffector, InvokeRpcRpcImposeAffector);
            NetworkBehaviour.RegisterRpcDelegate(typeof(ReceiveAffectorAspect), kRpcRpcDisposeAffector, InvokeRpcRpcDisposeAffector);
            NetworkCRC.RegisterBehaviour("ReceiveAffectorAspect", 0);
        }

        #endregion Network
    }
}
