/*
 * Asset config binding IControlAspect to UserUnitControlAspect, created from the editor's asset
 * menu.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "UserUnitControlAspect", menuName = "Configs/AspectConfigs/ControlAspectConfigs/UserUnitControlAspect")]
    public class UserUnitControlAspectConfig : AspectConfigBase<IControlAspect, UserUnitControlAspect>
    {
    }
}
