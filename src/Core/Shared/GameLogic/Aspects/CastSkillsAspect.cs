/*
 * Client-side registry of an object's skills, keyed by string id and filled lazily. A skill is
 * created from its config the first time it appears, either in the serialized aspect data or in a
 * state-change RPC, and that same instance is reused afterwards. Each frame, Update drives every
 * skill's client logic. Two synced complex floats, the global cooldown and reload modifiers, are
 * seeded from config at start and registered for syncing. Release tears down the modifiers and all
 * skills and empties the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using global::Shared.UnityHelpers.NetworkExtension;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject, GameObjectType.Projectile)]
    public class CastSkillsAspect : BaseNetworkAspect, ICastSkillsAspect
    {
        private ISkill currentSkill;

        /// <summary>
        /// ReadSkill fills this with PlayFabId keys and the RPC fills it with the skill id string;
        /// both paths share the dictionary, so one skill must arrive under the same key on both
        /// paths or it is created twice.
        /// </summary>
        private readonly Dictionary<string, ISkill> skills = new Dictionary<string, ISkill>();

        public CastSkillsAspect()
        {
        }

        #region ICastSkillsAspect Members

        public ComplexFloatValue GlobalCoolDownModificator { get; } = new ComplexFloatValue(1f, true, null);

        public ComplexFloatValue SkillReloadingModificator { get; } = new ComplexFloatValue(1f, true, null);

        #endregion

        #region Configs, Networking

        private CastSkillsAspectConfig Config
        {
            get { return GetConfig<CastSkillsAspectConfig>(); }
        }

        #endregion

        #region get set Actions

        public Action<CastSkillProccesStage, ICastSkillProcces> OnCastSkillProccesStage { get; set; }

        public Action<ISkill, SkillState> OnSkillStateChange { get; set; }

        #endregion

        #region Start End Release

        public override void StartAspect()
        {
            // The reload modifier is seeded from config in StartAspect, while the global cooldown
            // waits for AllAspectsStarted; both are tagged with the owner's UserId.
            Config.ReloadingModificator.InitializeValue(SkillReloadingModificator, Owner.UserId);
        }

        public override void AllAspectsStarted()
        {
            GlobalCoolDownModificator.InitializeValue(Config.GlobalCoolDownModificator, Owner.UserId);
        }

        public ISkill GetSkill(string skillId)
        {
            // Returns null rather than throwing for an unknown id.
            if (skills.ContainsKey(skillId))
                return skills[skillId];

            return null;
        }

        public static SkillWithIdConfig CastToSkillConfig(ISkill skill)
        {
            // The as cast yields null when the skill's config is another type; the same holds for
            // the tower variant below, so callers must check the result.
            return skill.Config as SkillWithIdConfig;
        }

        public static SkillForBuyingTowersConfig CastToTowerSkillConfig(ISkill skill)
        {
            return skill.Config as SkillForBuyingTowersConfig;
        }

        public override void Release()
        {
            SkillReloadingModificator.Release();
            GlobalCoolDownModificator.Release();

            // Skills are released before the dictionary is cleared; after this, incoming data
            // recreates them from config.
            IGameObjectExtension.Release(skills);
            skills.Clear();
        }

        public void TryInterruptedCast(InterruptSkillType interruptSkillType)
        {
        }

        #endregion

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(SkillReloadingModificator);
            AddNewVariable(GlobalCoolDownModificator);
        }

        // ------------------------------------------ Другие функции Update, Sync -------------------------------

        #region Client logic

        [UsedImplicitly]
        protected void Update()
        {
            // Iterates a copy of the values, so a skill whose UpdateClient adds or removes entries
            // does not break enumeration.
            var skillsArray = skills.Values.ToArray();
            foreach (var skill in skillsArray) skill.UpdateClient();
        }

        #endregion

        #region Funcs OnDeserialize

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // The count is a single byte, so one update can carry at most 255 skills.
            var skillsCount = reader.ReadByte();

            if (skillsCount == 0)
                return;

            for (var i = 0; i < skillsCount; i++) ReadSkill(reader, isInitialState);
        }

        protected void ReadSkill(NetworkReader networkReader, bool isInitialState)
        {
            // Each entry starts with an int32 config key, and the skill then consumes its own
            // payload from the same reader, so entries must be read in the order they were
            // written.
            var skillKey = networkReader.ReadInt32();
            var skillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillKey);

            // An unknown skill is created from config for the owner and stored under the config's
            // PlayFabId before its payload is applied.
            if (!skills.ContainsKey(skillConfig.PlayFabId))
            {
                var skill = skillConfig.Create(Owner);
                skills.Add(skillConfig.PlayFabId, skill);
            }

            skills[skillConfig.PlayFabId].OnCustomDeserialize(networkReader, isInitialState);
        }

        #endregion

        #region DataWorks . RPC functions

        [ClientRpc]
        protected void RpcOnSkillStateChange(string skillId, SkillState newState)
        {
            // A state change can arrive before any serialized data for that skill, so the skill is
            // created here from the config looked up by its id.
            if (!skills.ContainsKey(skillId))
            {
                var skillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
                var skill = skillConfig.Create(Owner);
                skills.Add(skillId, skill);
            }

            // The state is applied before OnSkillStateChange fires, so listeners see the skill
            // already in newState.
            skills[skillId].SetState(newState);
            OnSkillStateChange?.Invoke(skills[skillId], newState);
        }

        #endregion

        #region Network

        /// <summary>
        /// Drops the message with an error log when no client is active; otherwise it reads a
        /// string id followed by an int32 that is cast to SkillState.
        /// </summary>
        protected static void InvokeRpcRpcOnSkillStateChange(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcOnSkillStateChange called on server.");
                return;
            }
            ((CastSkillsAspect)obj).RpcOnSkillStateChange(reader.ReadString(), (SkillState)reader.ReadInt32());
        }

        static int kRpcRpcOnSkillStateChange = -155706495;
        /// <summary>
        /// Registers the handler under its message id when the type is first used, so state-change
        /// RPCs for this class reach RpcOnSkillStateChange.
        /// </summary>
        static CastSkillsAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CastSkillsAspect), kRpcRpcOnSkillStateChange, InvokeRpcRpcOnSkillStateChange);
            NetworkCRC.RegisterBehaviour("CastSkillsAspect", 0);
        }

        #endregion Network
    }
}
