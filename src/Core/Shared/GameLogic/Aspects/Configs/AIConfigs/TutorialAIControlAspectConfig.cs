/*
 * Asset config for the tutorial AI aspect; its AiControlConfig supplies the update interval and
 * state lists that TutorialAIControlAspect passes to AIStateMachine.Initialize.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs.AIConfigs
{
  using ClientSideTutorials.Aspects;
  using global::Core.GameLogic.AI;

  [CreateAssetMenu(fileName = "TutorialAIControlAspectConfig",
    menuName = "Configs/AspectConfigs/AIControllerConfigs/TutorialAIControlAspectConfig")]
  [System.Serializable]
public class TutorialAIControlAspectConfig : AspectConfigBase<ITutorialAIControlAspect, TutorialAIControlAspect>
  {
    [SerializeField]
    public AiControlConfig AiControlConfig;
  }
}
