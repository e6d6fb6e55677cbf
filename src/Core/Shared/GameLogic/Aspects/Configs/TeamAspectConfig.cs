/*
 * Team config for TeamAspect whose only field is BaseTeam, the Team value stored in the asset.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TeamAspect", menuName = "Configs/AspectConfigs/TeamAspectConfigs/BaseTeamAspect")]
    [Serializable]
    public class TeamAspectConfig : AspectConfigBase<ITeamAspect, TeamAspect>
    {
        [SerializeField]
        public Team BaseTeam;
    }
}
