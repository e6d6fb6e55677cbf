/*
 * Numbers equipment upgrade categories from 1, so the enum's default value 0 matches none of them.
 */
using Core.GameLogic.Morphing;
using Core.Shared.GameLogic.GameModes;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    public enum EquipmentBotsUpgrades
    {
        Ability = 1,
        Reinforcement = 2,
        Tower = 3,
        Guns = 4
    }
}
