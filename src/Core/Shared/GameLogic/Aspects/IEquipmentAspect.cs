namespace Core.Shared.GameLogic.Aspects
{
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;

    using global::Core.Shared.GameLogic.Aspects.Configs;

    using global::Core.Shared.GameLogic.Configures ;
    
    
    using global::Core.Shared.Factories;
	
	using global::Shared.Models;

    /// <summary>
    /// Owner's loadout: guns, towers, reinforcements, skills, consumables and clothes.
    /// </summary>
    public interface IEquipmentAspect : IAspect, global::Core.GameLogic.IReleasable
    {  
        /// <summary>
        /// Возвращает ModelId всех оружий.
        /// </summary>        
        InGameGunModel[] GetGuns();      

        /// <summary>
        /// Возвращает FullName всех башей.
        /// </summary>        
        GameObjectConfig[] GetTowers();

        /// <summary>
        /// Возвращает Id всех подкреплений.
        /// </summary>        
        GameObjectConfig[] GetReinforcements();

        /// <summary>
        /// Возвращает Id ультимативки.
        /// </summary>        
        SkillConfig GetUltimate();

        /// <summary>
        /// Возвращает Id скилов
        /// </summary>        
        SkillConfig[] GetSkills();

        /// <summary>
        /// Возвращает массив Id скилов, которые активировались.
        /// </summary>        
        SkillConfig[] GetCurrentSkill();

        /// <summary>
        /// Возвращает всех скилов, которые доступны.
        /// </summary>        
        SkillConfig[] GetConsumables();

        /// <summary>
        /// Возвращает FullName всех клотов.
        /// </summary>        
        string[] GetClothes();

        /// <summary>
        /// Skill lookup by PlayFab id.
        /// </summary>
        bool ContainsSkill(string playFabSkillId);
    }
}
