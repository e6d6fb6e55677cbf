/*
 * Bot tower area variant that adds a DMF base spawn-area type setting.
 */
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI 
{
    public class DMFBotSpawnBaseTowerArea : BotsSpawnTowerArea
    {
        [SerializeField] public DMFBaseTowerSpawnAreaType BaseType;
    }
}
