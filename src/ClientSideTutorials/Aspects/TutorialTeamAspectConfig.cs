/*
 * Asset holding the team a tutorial unit starts in. TutorialTeamAspect copies BaseTeam into its
 * Team when all aspects have started.
 */
using Core;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialTeamAspectConfig", menuName = "Configs/AspectConfigs/TeamAspectConfigs/TutorialTeamAspectConfig")]
    [Serializable]
    public class TutorialTeamAspectConfig : AspectConfigBase<ITeamAspect, TutorialTeamAspect>
    {
        [SerializeField]
        public Team BaseTeam;
    }
}
