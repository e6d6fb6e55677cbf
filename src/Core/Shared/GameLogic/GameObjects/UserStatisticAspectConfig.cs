/*
 * Asset-creatable aspect config that ties IUserStatisticAspect to UserStatisticAspect through
 * AspectConfigBase, adding no members of its own.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "UserStatisticAspect", menuName = "Configs/AspectConfigs/Other/UserStatisticAspect")]
    public class UserStatisticAspectConfig : AspectConfigBase<IUserStatisticAspect, UserStatisticAspect> { }
}
