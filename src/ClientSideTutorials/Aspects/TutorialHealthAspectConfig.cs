/*
 * Asset holding a tutorial unit's health settings. TutorialHealthAspect uses MaxHealth as both its
 * maximum and starting health, and IsInvincible makes it ignore damage while still reporting hits.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialHealthAspectConfig", menuName = "Configs/AspectConfigs/HealthAspectConfigs/TutorialHealthAspectConfig")]
    [Serializable]
    public class TutorialHealthAspectConfig : AspectConfigBase<IHealthAspect, TutorialHealthAspect>
    {
        [SerializeField]
        public float MaxHealth;

        [SerializeField] 
        public bool IsInvincible;
    }
}
