/*
 * Holds the list of paid-respawn tiers and turns remaining respawn time into a currency cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    [Serializable]
    [CreateAssetMenu(
        fileName = "UserUnitRespawnControl",
        menuName = "Configs/AspectConfigs/RespawnControls/UserUnitRespawnControl")]
    public class UserUnitRespawnControlConfig : AspectConfigBase<IUnitRespawnControlAspect, UserUnitRespawnControlAspect>
    {
        [SerializeField] private List<RespawnWithCurrencySettings> respawnWithCurrencySettings;

        /// <summary>
        /// Returns the cost of the first tier, in list order, whose cooldown exceeds the time;
        /// otherwise the last tier's cost. With cooldowns 10/30/60 and costs 5/15/40, a time of 20
        /// gives 15 and a time of 70 gives 40. An empty list makes Last() throw.
        /// </summary>
        public int CalculateRespawnCost(float timeToRewive)
        {
            var defaultCost = respawnWithCurrencySettings.Last().CurrencyCost;
            foreach (var respawnWithCurrencySetting in respawnWithCurrencySettings)
            {
                if(respawnWithCurrencySetting.Cooldown > timeToRewive)
                {
                    return respawnWithCurrencySetting.CurrencyCost;
                }
            }
            return defaultCost;
        }
    } 
}
