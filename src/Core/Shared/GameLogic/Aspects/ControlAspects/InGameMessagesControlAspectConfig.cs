/*
 * Asset config binding IInGameMessagesControlAspect to InGameMessagesControlAspect.
 * CreateAssetMenu lets it be created from the editor's asset menu.
 */
using System;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "InGameMessagesControlAspect", menuName = "Configs/AspectConfigs/Messaging/InGameMessagesControlAspect")]
    public class InGameMessagesControlAspectConfig : AspectConfigBase<IInGameMessagesControlAspect, InGameMessagesControlAspect>
    {
    }
}
