/*
 * Asset settings for RacoonRobotUltAspect: hook projectile and geometry, hit radius and damage,
 * the ghost layer index, a targeting config, timing values, a movement particle, skills and an
 * animation key.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;

namespace Core.Shared.GameLogic.GameObjects
{
  using ComplexValue;
  using UnityEngine;

  [CreateAssetMenu(fileName = "RacoonRobotUltAspect", menuName = "Configs/AspectConfigs/Other/RacoonRobotUltAspect")]
  [System.Serializable]
  public class RacoonRobotUltAspectConfig : AspectConfigBase<IRacoonRobotUltAspect, RacoonRobotUltAspect>
  {
      /// <summary>
      /// RpcHookWasCreated reads only the Y component of this offset, as the height of the owner's
      /// end of the line.
      /// </summary>
      public Vector3 HookLounchPointOffset;

    private float DEFAULT_HEIGHT = 1.5f;
    private float BACK_HOOK_POINT = 1f;
    private float FIND_NAVMESH_RANGE = 3f;

    [Header("Hook Options")]
    [SerializeField]
    public GameObjectConfig HookProjecile;
    [SerializeField]
    public float HookLength = 10;
    [SerializeField]
    public float HookRadius;
    [SerializeField]
    public float HookAngle = 15;



    [Header("Damage Options")]
    [SerializeField]
    public float HitRadius = 2;
    [SerializeField]
    public ComplexFloatData HitDamage = new ComplexFloatData {BaseValue = 200};

    [SerializeField]
    public int GhostLayerIndex;

    [Tooltip("Таргетиг конфиг - позвол¤ющий просеивать тех кто получит урон")]
    public Core.Configs.TargetingSystem.TargetingConfig TargetingConfig;

    [Header("Timing")]
    [SerializeField]
    public float HookFlyingTimeout = 1;
    [SerializeField]
    public float HookWaitAfterTimeout;
    [SerializeField]
    public float SubjectFlyingTimeout = 1;
    [SerializeField]
    public float StunAfterTimeout = 0.5f;

    [SerializeField]
    public bool AbsoluteTime;

    [Header("Display")]
    public ParticleConfig OnMovement;
    public SkillConfig MovedEndSkill;
    public SkillConfig SelfSkill;

    public string HookAnimationKey;

    public RacoonRobotUltAspectConfig()
    {
      // This default only applies to fresh instances, because Unity's serializer overwrites the
      // field with any value saved in the asset.
      HookLounchPointOffset = Vector3.up;
    }
  }
}
