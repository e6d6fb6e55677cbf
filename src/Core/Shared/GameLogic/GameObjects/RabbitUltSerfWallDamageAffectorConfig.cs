/*
 * Asset config for the rabbit wall affector. It sets the damage dealt on entry, a periodic tick
 * damage and the tick period, and each CreateAffector call builds a new affector bound to this
 * config.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  [CreateAssetMenu(fileName = "WallDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/Ultimates/Rabbit/WallDamageAffectorConfig")]
  [System.Serializable]
  public class RabbitUltSerfWallDamageAffectorConfig : AffectorConfig
  {
    [Header("Custom: ")]
    [SerializeFieldName("Damage", "Наносимый урон при входе")]
    [SerializeField]
    public ComplexFloatData DamageEnter = new ComplexFloatData {BaseValue = 150};

    [SerializeFieldName("Damage", "Наносимый урон время от времени")]
    [SerializeField]
    public ComplexFloatData DamageTick = new ComplexFloatData {BaseValue = 50 };

    [SerializeFieldName("Time Tick", "Время, раз в которое будет наносится урон")]
    [SerializeField]
    public float TimeTick = 1;

    protected override IAffector CreateAffector(IGameObject owner)
    {
      // The owner is not passed on; the affector receives only this config.
      return new RabbitUltSerfWallDamageAffector(this);
    }
  }
}
