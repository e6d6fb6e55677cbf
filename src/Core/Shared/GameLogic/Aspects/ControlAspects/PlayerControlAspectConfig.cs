/*
 * Asset config binding IControlAspect to PlayerControlAspect, with an inspector-editable
 * AutoAimingTimeout that defaults to 5.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "PlayerControlAspect", menuName = "Configs/AspectConfigs/ControlAspectConfigs/PlayerControlAspect")]
    public class PlayerControlAspectConfig: AspectConfigBase<IControlAspect, PlayerControlAspect>
    {
        [SerializeField] public float AutoAimingTimeout = 5;
    }
}
