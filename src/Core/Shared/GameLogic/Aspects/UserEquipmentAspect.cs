/*
 * Supplies a user-controlled unit's equipment by looking up the owner's in-game user model through
 * Client.Game.Data.Users by Owner.UserId, then resolving its ids into configs from
 * SharedSingletons.ConfigsContainer. Guns fall back to the config's default gun when the user
 * model or equipment is missing; the other getters log an error and return an empty array. The
 * current skill list is built once in Initialize, then changed slot by slot by the RpcChangeSkill
 * client RPC and by network state. ContainsSkill caches a list of allowed ids on first use, and
 * Release clears both caches.
 */
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameObjects;
using Shared.Models;
using UnityEngine.Networking;


namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
    public class UserEquipmentAspect : EquipmentAspect
    {
        private UserEquipmentAspectConfig Config { get { return GetConfig<UserEquipmentAspectConfig>(); } }

        public override void AllAspectsStarted()
        {

        }

        public UserEquipmentAspect()
        {

        }

        /// <summary>
        /// Built lazily by ContainsSkill; null means it has not been built yet.
        /// </summary>
        List<string> availeablesSkills;
        /// <summary>
        /// Current skill per slot, in the order of the equipment's Abilities when Initialize ran.
        /// Entries are replaced in place and the array is never resized; it is null after Release.
        /// </summary>
        SkillConfig[] currentSkillConfig;

        public override void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);

            currentSkillConfig = new SkillConfig[0];
            // If equipment is not available yet, GetSkills returns an empty array, leaving zero
            // slots. Later updates then have nothing to replace, since both writers only overwrite
            // existing entries.
            currentSkillConfig = GetSkills();
        }

        public override InGameGunModel[] GetGuns()
        {
            var userModel = GetInGameUserModel();
            // A missing user model goes straight to the default gun. With a model but no
            // equipment, GetUserGuns falls back the same way.
            if (userModel == null)
            {
                Debug.LogError("Cant GET user info!!!");
                return GetDefaultGuns();
            }
            return GetUserGuns();
        }

        /// <summary>
        /// Get user equipment of current user
        /// </summary>
        private InGameUserEquipmentModel GetUserEquipment()
        {
            return GetInGameUserModel()?.GetCurrentEquipment();
        }

        private InGameUserModel GetInGameUserModel()
        {
            return Client.Game.Data.Users.GetUser(Owner.UserId)?.InGameUserModel;
        } 

        private InGameGunModel[] GetUserGuns()
        {
            var equipmentModel = GetUserEquipment();
            return equipmentModel == null ? GetDefaultGuns() : equipmentModel.Guns;
        }

        public override GameObjectConfig[] GetTowers()
        {
            InGameUserEquipmentModel equipmentModel = GetUserEquipment();
            if (equipmentModel == null)
            {
                Debug.LogError("Can't get user towers!!!");
                return new GameObjectConfig[0];
            }
            // The output keeps the order and length of the equipment's tower ids, each resolved
            // through ConfigsContainer; GetReinforcements and GetSkills follow the same pattern.
            GameObjectConfig[] returned = new GameObjectConfig[equipmentModel.Towers.Length];
            for (int i = 0; i < equipmentModel.Towers.Length; i++)
            {
                returned[i] = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(equipmentModel.Towers[i]);
            }
            return returned;
        }

        public override GameObjectConfig[] GetReinforcements()
        {
            InGameUserEquipmentModel equipmentModel = GetUserEquipment();
            if (equipmentModel == null)
            {
                Debug.LogError("Can't get user reinforcements!!!");
                return new GameObjectConfig[0];
            }
            GameObjectConfig[] returned = new GameObjectConfig[equipmentModel.Reinforcements.Length];
            for (int i = 0; i < equipmentModel.Reinforcements.Length; i++)
            {
                returned[i] = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(equipmentModel.Reinforcements[i]);
            }
            return returned;
        }

        public override SkillConfig GetUltimate()
        {
            return Config.UltimateSkillConfig;
        }

        public override SkillConfig[] GetSkills()
        {
            InGameUserEquipmentModel equipmentModel = GetUserEquipment();
            if (equipmentModel == null)
            {
                Debug.LogError("Can't get user skills!!!");
                return new SkillConfig[0];
            }
            SkillConfig[] returned = new SkillConfig[equipmentModel.Abilities.Length];
            for (int i = 0; i < equipmentModel.Abilities.Length; i++)
            {
                returned[i] = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(equipmentModel.Abilities[i]);
            }
            return returned;
        }
            /// <summary>
            /// Add current skill, that was upgraded
            /// </summary>
            /// <param name="skillId">Old ability id</param>
            /// <param name="newSkillId">New ability id</param>
            private void AddCurrentSkill(string skillId, string newSkillId)
        {
            // Once Release has run the slots are null and the upgrade is ignored.
            if (currentSkillConfig == null) return;
            SkillConfig newSkillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(newSkillId);
            var oldSkillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
            // Example: with slots [A, B, C], skillId resolving to B and newSkillId to B2, the
            // slots become [A, B2, C]. If the old config is not in the slots nothing changes, but
            // the UI is still refreshed.
            var index = System.Array.IndexOf(currentSkillConfig, oldSkillConfig);
            if (index != -1)
                currentSkillConfig[index] = newSkillConfig;

            // The equipment UI is refreshed through the owner's user object, if it has one with an
            // IUserUIAspect.
            var userObj = Owner.GetUserObject();
            var userUIAspect = userObj?.GetActiveAspect<IUserUIAspect>();
            userUIAspect?.ForceUpdateEquipUi();
        }

        public override SkillConfig[] GetCurrentSkill()
        {
            // Returns the live array, so callers see later slot replacements.
            return currentSkillConfig;
        }

        public override SkillConfig[] GetConsumables()
        {
            InGameUserEquipmentModel equipmentModel = GetUserEquipment();
            if (equipmentModel == null)
            {
                Debug.LogError("Can't get user consumables!!!");
                return new SkillConfig[0];
            }
            SkillConfig[] returned = new SkillConfig[equipmentModel.Consumables.Length];

            for (int i = 0; i < equipmentModel.Consumables.Length; i++)
            {
                // Consumables pass their ItemId, while the other lists pass their elements
                // directly.
                returned[i] = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(equipmentModel.Consumables[i].ItemId);
            }
            return returned;
        }

        public override string[] GetClothes()
        {
            InGameUserEquipmentModel equipmentModel = GetUserEquipment();
            if (equipmentModel == null)
            {
                Debug.LogError("Can't get user clothes!!!");
                return new string[0];
            }
            return equipmentModel.Clothes;
        }

        public override bool ContainsSkill(string playFabSkillId)
        {
            if (availeablesSkills == null)
            {
                availeablesSkills = new List<string>();
                var equipmentModel = GetUserEquipment();
                if (equipmentModel == null)
                {
                    // The cache is cleared here, so a later call retries once the equipment is known.
                    Debug.LogError("Player equipment are null!");
                    availeablesSkills = null;
                    return false;
                }
                // The cached list holds ability ids and consumable ItemIds. It also adds the fixed
                // ids BuyReinforcement and BuyTower when the equipment has at least one
                // reinforcement or tower.
                availeablesSkills.AddRange(equipmentModel.Abilities);
                foreach (var consumable in equipmentModel.Consumables)
                {
                    availeablesSkills.Add(consumable.ItemId);
                }
                if (equipmentModel.Reinforcements.Length > 0)
                {
                    availeablesSkills.Add("BuyReinforcement");
                }

                if (equipmentModel.Towers.Length > 0)
                {
                    availeablesSkills.Add("BuyTower");
                }
            }
            // Once built, the cache reflects the equipment at that moment until Release clears it;
            // the lookup is a linear scan of the list.
            return availeablesSkills.Contains(playFabSkillId);
        }

        #region NetworkSync
        [ClientRpc]
        public void RpcChangeSkill(string skillId, string newSkillId)
        {
            // Forwards to ChangeSkill, which applies the upgrade through AddCurrentSkill.
            ChangeSkill(skillId, newSkillId);
        }

        private void ChangeSkill(string skillId, string newSkillId)
        {
            AddCurrentSkill(skillId, newSkillId);
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // The count is one byte, so at most 255 ids are read, for initial and delta states
            // alike; a zero count leaves every slot untouched.
            var count = reader.ReadByte();
            if (count == 0) return;
            for (int i = 0; i < count; i++)
            {
                var id = reader.ReadInt32();
                var skillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(id);
                // Each id stands for the current skill slot of its position; a skill already
                // present is skipped, and one not present takes that slot.
                if (currentSkillConfig.Contains(skillConfig)) continue;
                // Example: with slots [A, B, C] and ids resolving to A then D, A is skipped and D
                // goes to index 1, giving [A, D, C]. Ids at positions beyond the slot count are
                // read but dropped.
                if (i < currentSkillConfig.Length)
                    currentSkillConfig[i] = skillConfig;
            }
        }
        #endregion

        public override void Release()
        {
            // EquipmentAspect.Release does nothing, so clearing the caches here is the only
            // cleanup.
            base.Release();
            availeablesSkills = null;
            currentSkillConfig = null;
        }

        #region Network

        protected static void InvokeRpcRpcChangeSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            // Reads two strings in order, old id then new id, and forwards them; when no client is
            // active it logs and drops the call.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeSkill called on server.");
                return;
            }
            ((UserEquipmentAspect)obj).RpcChangeSkill(reader.ReadString(), reader.ReadString());
        }

        static int kRpcRpcChangeSkill = 426251696;
        static UserEquipmentAspect()
        {
            // Registers the handler under kRpcRpcChangeSkill before any instance exists, so RPC
            // messages with that id are decoded by InvokeRpcRpcChangeSkill.
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserEquipmentAspect), kRpcRpcChangeSkill, InvokeRpcRpcChangeSkill);
            NetworkCRC.RegisterBehaviour("UserEquipmentAspect", 0);
        }

        #endregion Network
    }
}
