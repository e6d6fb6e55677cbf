/*
 * Settings asset with no fields of its own. It binds ICollisionAspect to the CollisionAspect
 * component, which the base Create finds and initializes on the owner.
 */
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CollisionAspect", 
        menuName = "Configs/AspectConfigs/CollisionAspectConfig/CollisionAspect")]
    [System.Serializable]
    public class CollisionAspectConfig : AspectConfigBase<ICollisionAspect, CollisionAspect>
    {
    }
}
