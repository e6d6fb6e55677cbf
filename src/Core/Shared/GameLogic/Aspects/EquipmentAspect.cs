/*
 * Abstract base for network aspects that supply a game object's equipment: guns, towers,
 * reinforcements, skills, consumables and clothes, all left to subclasses. It adds a lazily built
 * default gun list, taken from the config's DefaultGunConfig, for subclasses to fall back on when
 * user data is missing.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.Models;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    public abstract class EquipmentAspect : BaseNetworkAspect, IEquipmentAspect
    {
        public abstract InGameGunModel[] GetGuns();
        public abstract GameObjectConfig[] GetTowers();
        public abstract GameObjectConfig[] GetReinforcements();

        public abstract SkillConfig GetUltimate();
        public abstract SkillConfig[] GetSkills();
        /// <summary>
        /// Get all current skill
        /// </summary>
        public abstract SkillConfig[] GetCurrentSkill();
        public abstract SkillConfig[] GetConsumables();
        public abstract string[] GetClothes();

        public abstract bool ContainsSkill(string playFabSkillId);

        InGameGunModel[] defaultGuns;

        protected virtual InGameGunModel[] GetDefaultGuns()
        {
            // The list is built on the first call and cached for the aspect's lifetime. A null
            // config caches an empty array, so later calls never check the config again.
            if (defaultGuns == null)
            {
                var gunConfig = ((IEquipmentAspectConfig)AspectConfig).DefaultGunConfig;
                defaultGuns = gunConfig != null ? new[] { gunConfig.CreateDefaultGameModel() } : new InGameGunModel[0];
            }
            return defaultGuns;
        }

        public override void Release()
        {
        }

        public override void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);
        }
    }
}
