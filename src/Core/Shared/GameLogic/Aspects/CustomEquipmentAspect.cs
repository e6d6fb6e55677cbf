/*
 * Equipment aspect whose lists come from CustomEquipmentAspectConfig. Guns are the owner's default
 * guns followed by the config's guns, built on first request and cached. Each instance keeps its
 * own current-skill array, which starts as a copy of the config skills. The server swaps one skill
 * through CallRpcChangeSkill, clients run it through RpcChangeSkill into AddCurrentSkill, and that
 * replaces the slot in place and refreshes the user UI. State sync can also overwrite slots in
 * OnDeserializeAspect. Initialize must run before skills are read; after Release the current list
 * is null and swaps are ignored.
 */
using System;
using System.Linq;
using Shared.Models;

using UnityEngine.Networking;
using UnityEngine;

using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower, GameObjectType.UserObject)]
    public class CustomEquipmentAspect : EquipmentAspect
    {
        /// <summary>
        /// Built on the first GetGuns call that has config guns and returned as is afterwards;
        /// Release here leaves it untouched.
        /// </summary>
        private InGameGunModel[] cachedGuns;

        private SkillConfig[] currentSkillConfig;

        private CustomEquipmentAspectConfig Config { get { return GetConfig<CustomEquipmentAspectConfig>(); } }


        public override void AllAspectsStarted()
        {
        }

        /// <summary>
        /// When the config's Skills is null, the ?. leaves currentSkillConfig null, and
        /// AddCurrentSkill then does nothing.
        /// </summary>
        public override void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);
            currentSkillConfig = new SkillConfig[0];
            // A copy of the config's Skills array, so swaps in AddCurrentSkill change this unit's
            // skills and not the shared config asset.
            currentSkillConfig = GetSkills()?.ToArray();
        }

        /// <summary>
        /// With no config guns it returns GetDefaultGuns() on every call, with no caching.
        /// Otherwise the defaults come first and then one new model per GunConfig: 2 defaults and 3
        /// config guns give 5 entries, with slots 0-1 default and 2-4 from the config.
        /// </summary>
        public override InGameGunModel[] GetGuns()
        {
            if (Config.GunsConfigs == null || Config.GunsConfigs.Length == 0)
                return GetDefaultGuns();

            if (cachedGuns == null)
            {
                var defaultGuns = GetDefaultGuns();
                cachedGuns = new InGameGunModel[Config.GunsConfigs.Length + defaultGuns.Length];
                // Next free slot in cachedGuns; it carries on from the defaults into the config
                // guns.
                var additive = 0;
                for (var i = 0; i < defaultGuns.Length; i++) 
                { 
                    cachedGuns[i] = defaultGuns[i]; 
                    additive++; 
                }
                for (var i = 0; i < Config.GunsConfigs.Length; i++)
                {
                    cachedGuns[additive] = Config.GunsConfigs[i].CreateDefaultGameModel();
                    additive++;
                }
            }

            return cachedGuns;
        }

        public override GameObjectConfig[] GetTowers()
        {
            return Config.Towers;
        }

        public override GameObjectConfig[] GetReinforcements()
        {
            return Config.Reinforcements;
        }

        public override SkillConfig GetUltimate()
        {
            return Config.Ultimate;
        }

        /// <summary>
        /// Returns the config's own array, not a copy, so writes through it change the shared
        /// asset.
        /// </summary>
        public override SkillConfig[] GetSkills()
        {
            return Config.Skills;
        }

        /// <summary>
        /// Returns the live per-instance array, so callers see swaps made by RPCs or state sync.
        /// </summary>
        public override SkillConfig[] GetCurrentSkill()
        {
            return currentSkillConfig;
        }

        public override SkillConfig[] GetConsumables()
        {
            return Config.Consumables;
        }

        public override string[] GetClothes()
        {
            return Config.Clothes;
        }

        public override void Release()
        {
            base.Release();
            // Once this is null, AddCurrentSkill returns at once.
            currentSkillConfig = null;
        }

        /// <summary>
        /// Returns true for every id.
        /// </summary>
        public override bool ContainsSkill(string playFabSkillId)
        {
            return true;
        }

        /// <summary>
        /// Looks up both skills by string id and replaces only the first slot holding the old
        /// skill. If the old skill is not current, no slot changes, but the UI refresh below still
        /// runs.
        /// </summary>
        void AddCurrentSkill(string skillId, string newSkillId)
        {
            if (currentSkillConfig == null)
                return;

            SkillConfig newSkillConfig =  SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(newSkillId);
            SkillConfig currentSkill =  SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);

            var index = Array.IndexOf(currentSkillConfig, currentSkill);
            if (index != -1)
            {
                currentSkillConfig[index] = newSkillConfig;
            }

            // The UI is refreshed only when the owner has a user object that has an IUserUIAspect.
            var userObject = Owner.GetUserObject();

            var userUiAspect = userObject == null ? null : userObject.GetActiveAspect<IUserUIAspect>();

            if (userUiAspect != null)
            {
                userUiAspect.ForceUpdateEquipUi();
            }
        }

        #region Network

        void ChangeSkill(string skillId, string newSkillId)
        {
            AddCurrentSkill(skillId, newSkillId);
        }

        /// <summary>
        /// Runs on clients when the server calls CallRpcChangeSkill.
        /// </summary>
        [ClientRpc]
        public void RpcChangeSkill(string skillId, string newSkillId)
        {
            ChangeSkill(skillId, newSkillId);
        }

        /// <summary>
        /// Reads a byte count followed by that many Int32 skill ids, one for each current skill slot
        /// in order; a slot whose skill is not already current takes the one sent for it.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // A count of zero leaves the current skills unchanged.
            var skillLength = reader.ReadByte();

            if(skillLength == 0)
                return;

            for (var i = 0; i < skillLength; i++)
            {
                var skillId = reader.ReadInt32();

                SkillConfig config = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);

                // A skill already in any slot is skipped. Example: current [A, B] and received [A,
                // C] give [A, C]; received [B, A] writes nothing, so the order stays [A, B]. Ids
                // past the end of the array are read but dropped.
                if (!currentSkillConfig.Contains(config))
                {
                    if (i < currentSkillConfig.Length)
                    {
                        currentSkillConfig[i] = config;
                    }
                }
            }
        }
        #region UNetVersion
        private void UNetVersion()
        {

        }

        /// <summary>
        /// Reads the two strings in the order CallRpcChangeSkill writes them: old skill id, then
        /// new.
        /// </summary>
        protected static void InvokeRpcRpcChangeSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeSkill called on server.");
                return;
            }
            ((CustomEquipmentAspect)obj).RpcChangeSkill(reader.ReadString(), reader.ReadString());
        }

        /// <summary>
        /// Server-side sender: writes a fixed header, the RPC id, netId, then the old and new skill
        /// ids as strings. If no server is active it logs an error and sends nothing.
        /// </summary>
        public void CallRpcChangeSkill(string skillId, string newSkillId)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcChangeSkill called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcChangeSkill);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(skillId);
            writer.Write(newSkillId);
            SendRPCInternal(writer, 0, "RpcChangeSkill");
        }

        /// <summary>
        /// Must match the value registered in the static constructor for the client handler to be
        /// found.
        /// </summary>
        static int kRpcRpcChangeSkill = -291089482;
        static CustomEquipmentAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CustomEquipmentAspect), kRpcRpcChangeSkill, InvokeRpcRpcChangeSkill);
            NetworkCRC.RegisterBehaviour("CustomEquipmentAspect", 0);
        }

        /// <summary>
        /// Adds nothing of its own; returns the base result.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            var wroteSyncVar = false;
            wroteSyncVar |= base.OnSerialize(writer, forceAll);
            return wroteSyncVar;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion

        #endregion Network
    }
}
