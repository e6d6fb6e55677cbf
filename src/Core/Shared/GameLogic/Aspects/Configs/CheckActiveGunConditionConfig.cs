/*
 * Condition that compares the PlayFab id of the caster's active gun with the Prototype of a
 * configured gun config.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckActiveGunConditionConfig", menuName = "Configs/Condition/CheckActiveGunConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяет соответствие активному оружию")]
    public class CheckActiveGunConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("ActiveGun", "оружие, которое должно быть установлдено")]
        public GunConfig ActiveGun;


        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // Assumes the caster has a fire control aspect with an active gun and a gun config.
            // The target argument is not read.
            string str = caster.GetActiveAspect<IFireControlAspect>().ActiveGun.GunConfig.PlayFabId;
            
            // Plain string equality between the active gun's PlayFabId and the configured gun's
            // Prototype.
            return str == ActiveGun.Prototype;
        }
    }
}
