/*
 * Condition that is true when the target lies behind the caster. It compares the caster's face
 * direction with the vector from the target to the caster, optionally flattened to the ground
 * plane.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TargetOnBackConditionConfig", menuName = "Configs/Condition/TargetOnBackConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяет цель за спиной")]
    public class TargetOnBackConditionConfig : ConditionConfig
    {
        public float MaxAngle = 40f;
        public bool Is2D = true;

        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // A missing or destroyed caster or target gives false.
            if(caster == null || caster.IsDestroyed
               || target == null || target.IsDestroyed)
            {
                return false;
            }
            
            // A caster without a face direction aspect cannot be judged, so the result is false.
            IFaceDirectionAspect faceDirectionAspect = caster?.GetActiveAspect<IFaceDirectionAspect>();

            if (faceDirectionAspect == null)
            {
                return false;
            }
            
            Vector3 faceDirection = new Vector3(faceDirectionAspect.FaceDirection.x,
                faceDirectionAspect.FaceDirection.y,
                faceDirectionAspect.FaceDirection.z);
            
            Vector3 casterPosition = new Vector3(caster.Position.x,caster.Position.y, caster.Position.z);
            Vector3 targetPosition = new Vector3(target.Position.x, target.Position.y, target.Position.z);

            // Zeroing y leaves only the XZ plane, so differences in height are ignored. The face
            // direction need not be normalized, because Vector3.Angle depends only on direction.
            if (Is2D)
            {
                casterPosition.y = 0;
                targetPosition.y = 0;
                faceDirection.y = 0;
            }

            // Points from the target to the caster. Example: a caster at the origin facing +z with
            // a target at (0,0,-5) gives (0,0,1), so the angle is 0 and the check passes. A target
            // at (0,0,5) gives 180, so it fails.
            Vector3 direction = (casterPosition - targetPosition).normalized;

            // When the positions coincide the direction is zero, and Vector3.Angle then returns 0,
            // so the check passes.
            float angle = Vector3.Angle(faceDirection, direction);

            // The comparison is strict, so a target at exactly MaxAngle fails.
            return angle < MaxAngle;
        }
    }
}
