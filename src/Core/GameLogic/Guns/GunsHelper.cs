/*
 * Measures the horizontal angle in degrees between a facing direction and the line from the
 * hunter's collider centre to the target's. Null objects or colliders log an error and return
 * float.MaxValue, so an angle <= limit check fails for them.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public static class GunsHelper
    {
        public static float GetAngleBetweenTargetAndFacingDirection(IGameObject hunter, IGameObject target, Vector3 facingDirection)
        {
            if (hunter?.Collider == null || target?.Collider == null)
            {
                Debug.LogError("Hunter, target or their collider are null!");
                return float.MaxValue;
            }

            var targetDirection = (target.Collider.bounds.center - hunter.Collider.bounds.center);
            // Dropping y before normalising keeps height differences out of the angle.
            targetDirection.y = 0;
            targetDirection.Normalize();

            return Vector3.Angle(targetDirection, facingDirection);
        }
    }
}
