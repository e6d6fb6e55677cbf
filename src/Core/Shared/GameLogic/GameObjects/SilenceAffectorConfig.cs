/*
 * Asset config that lists skill tags which cannot be cast. CreateAffector passes both this config
 * and the owner to SilenceAffector.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo(" ")]
    [CreateAssetMenu(fileName = "SilenceAffector", menuName = "Configs/AffectorsConfigs/Other/SilenceAffector")]
    public class SilenceAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The editor label SkillTagses differs from the field name SkillTags, which code must use.
        /// </summary>
        [SerializeFieldName("SkillTagses", "Тэги скилов, у которых нету возможности кастоваться")]
        [SerializeField]
        public SkillTags[] SkillTags;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new SilenceAffector(this, owner);
        }
    }
}
