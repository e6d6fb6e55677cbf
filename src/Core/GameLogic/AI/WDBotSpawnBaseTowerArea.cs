/*
 * Bot tower area variant that adds a WD base spawn-area type, set in the Inspector alongside the
 * inherited team, point and grid size.
 */
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI 
{
    public class WDBotSpawnBaseTowerArea : BotsSpawnTowerArea
    {
        [SerializeField] public WDBaseTowerSpawnAreaType BaseType;
    }
}
