/*
 * Asset settings for SwarmAspect: a target search radius and other radii, an attack effect and its
 * offset, and a targeting config that filters who takes damage. It also holds the damage period
 * and power, the height position and the target distance.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.GameLogic;
using Core.Shared.ComplexValue;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  [CreateAssetMenu(fileName = "SwarmAspect", menuName = "Configs/AspectConfigs/Other/SwarmAspect")]
  [System.Serializable]
  public class SwarmAspectConfig : AspectConfigBase<ISwarmAspect, SwarmAspect>
  {
      public Vector3 TargetAttackOffset;

    [Header("Custom Options")]
    [Space]
    public float TargetFindRadius = 10;
    public float MussRadius = 2;
    public float BasedUnitRadius = 15;
    public ParticleConfig TargetAttackEffect;

    [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
    [SerializeField]
    public Core.Configs.TargetingSystem.TargetingConfig TargetingConfig;

    [Header("Damage")] public float DamagePerioad = 1;
    /// <summary>
    /// ComplexFloatData starting from a base value of 30.
    /// </summary>
    public ComplexFloatData DamagePower = new ComplexFloatData {BaseValue = 30};

    [Header("Position")]
    public float HeightPosition = 3;

    public float TargetDistance = 1;

    public SwarmAspectConfig()
    {
      // Like the other configs, this default is replaced by any value serialized in the asset.
      TargetAttackOffset = Vector3.up;
    }
  }
}
