/*
 * Serializable pairing of a skill config with a context generator. The SkillConfig getter prefers
 * the directly linked asset and falls back to looking the skill up by its legacy string id.
 */
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.UnityHelpers;
using UnityEngine;
using UnityEngine.Serialization;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.Configs.ContextGeneration;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    /// <summary> Скилл, который запускается с контекстом </summary>
    [System.Serializable]
    public class SkillsWithContext
    {
        /// <summary>
        /// Legacy id, kept so the getter can still resolve skills stored by name. The
        /// FormerlySerializedAs attributes here and below keep values saved under the older field
        /// names.
        /// </summary>
        [SerializeField] [UsedImplicitly]
        [System.Obsolete]
        [HeaderAttribute("Устарело! Линкуйте скилл на прямую в Skill Config")]
        [FormerlySerializedAs("SkillId")]
        private string skillId;
        
        [FormerlySerializedAs("SkillConfig")]
        [UsedImplicitly][SerializeField] 
        private SkillConfig skillConfig;
        
        [SerializeField][FormerlySerializedAs("ContextGenerator")] 
        [UsedImplicitly]
        private ContextGenerator contextGenerator;
        
        public ContextGenerationType ContextGenerationType;

        public SkillConfig SkillConfig
        {
            get
            {
                if (skillConfig != null)
                {
                    return skillConfig;
                }

                // Reached only when no config is linked. The log names the legacy id so the asset
                // can be relinked, and that id is passed to the configs container exactly as
                // stored.
                Debug.Log("Где-то не залинкован конфиг скила. Возможно прописано имя(и надо заменить на конфиг). Имя: " + skillId);
                return SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
            }
        }
        public ContextGenerator ContextGenerator => contextGenerator;
    }
}
