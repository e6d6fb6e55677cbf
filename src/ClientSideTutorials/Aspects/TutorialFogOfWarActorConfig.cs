/*
 * Asset type binding the fog-of-war actor interface to TutorialFogOfWarActorAspect. It has no
 * settings of its own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialFogOfWarActorConfig", menuName = "Configs/AspectConfigs/FogOfWar/TutorialFogOfWarActorConfig")]
    [Serializable]
    public class TutorialFogOfWarActorConfig : AspectConfigBase<IFogOfWarActorAspect, TutorialFogOfWarActorAspect>
    {
    }
}
