/*
 * Asset settings for RabbitUltCharacterAspect: team-indexed point configs, a damage trigger object
 * config, the layer the aspect switches its object to, explosion timings, and the minimum
 * placement distance that the aspect squares at start.
 */
using Core.GameLogic;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;
using global::Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  [CreateAssetMenu(fileName = "RabbitUltCharacterAspect", menuName = "Configs/AspectConfigs/Ultimates/Rabbit-CharacterAspect")]
  [System.Serializable]
  public class RabbitUltCharacterAspectConfig : AspectConfigBase<IRabbitUltCharacterAspect, RabbitUltCharacterAspect>
  {
    [Header("Custom Options")]
    [Space]
    public GameObjectConfig[] SerfPointByTeam;
    public GameObjectConfig DamageTriggerObjectConfig;

    [Space]
    public int LayerIndex;

    [Header("On Explosion All")]
    public float ExplodeStartTimeout;

    public float SerfMinDistance = 1.0f;
    public float ExplodeBeforeMinesTimeout = 0.3f;

    public RabbitUltCharacterAspectConfig()
    {
    }

  }
}
