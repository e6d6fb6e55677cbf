using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Config of a skill charged by energy, such as an ultimate.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SkillEnergyConfig", menuName = "Configs/SkillConfigs/SkillEnergyConfig")]
    public class SkillEnergyConfig : SkillConfig
    {
        /// <summary>
        /// When false, no energy accumulates while the user's unit is morphed.
        /// </summary>
        [SerializeField]
        public bool CumulateInMorphing = true;

        public override Core.Shared.GameLogic.Configures.ISkill Create(IGameObject owner)
        {
            return new SkillEnergy(this, owner);
        }
    }
}
