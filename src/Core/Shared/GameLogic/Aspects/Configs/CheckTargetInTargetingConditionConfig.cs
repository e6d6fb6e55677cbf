/*
 * Condition that runs the targeting search of a configured skill from the caster and succeeds when
 * the search finds any target; the target argument is ignored. The search direction comes from the
 * caster's face direction aspect, or from its transform forward, and the range comes from the
 * skill's search range resolved for the caster's user.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckTargetInTargetingConditionConfig", menuName = "Configs/Condition/CheckTargetInTargetingConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяет есть ли таргет в данный момент у кастера")]
    public class CheckTargetInTargetingConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("skillConfig", "конфиг скила который проверяем у кастера")]
        public SkillConfig SkillConfig;

        /// <summary>
        /// Reused across calls. It is initialized only for a live caster and released after every
        /// search.
        /// </summary>
        private ComplexFloatValue range = new ComplexFloatValue(1 ,true);
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // A missing skill or a missing targeting config gives false before any search.
            if (SkillConfig == null || SkillConfig.TargetingConfig == null)
            {
                return false;
            }
            IFaceDirectionAspect faceAspect = caster?.GetActiveAspect<IFaceDirectionAspect>();
            Vector3 worldDirection = Vector3.zero;
            // For a null or destroyed caster the direction stays zero and the range is not set
            // from the skill, yet the search still runs.
            if (caster != null && !caster.IsDestroyed)
            {
                worldDirection = faceAspect?.FaceDirection ?? caster.transform.forward;
                
                range.InitializeValue(SkillConfig.TargetingConfig.SearchRange, caster.UserId);
            }

            // FindTarget receives the config, the caster, the direction and the resolved range. A
            // null result and a null Target both count as no target.
            AimingTarget targetSearchResult = TargetingExtensions.FindTarget(SkillConfig.TargetingConfig, caster, worldDirection, range.CurrentValue);
            IGameObject newTarget = targetSearchResult?.Target;
            
            range.Release();

            if (newTarget == null)
            {
                return false;
            }

            return true;
        }
    }
}
