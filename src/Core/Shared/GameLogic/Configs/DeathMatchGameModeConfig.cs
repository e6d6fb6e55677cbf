/*
 * Game mode asset that extends GameModeConfig with two integers for water bottles: the count
 * needed to win and the number dropped.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DeathMatchGameModeConfig", menuName = "Configs/OtherConfigs/DeathMatchGameModeConfig")]
    public class DeathMatchGameModeConfig : GameModeConfig
    {
        [SerializeField]
        public int MaxWaterBottlesForWin;
        [SerializeField]
        public int WaterBottlesDrop;
    }
}
