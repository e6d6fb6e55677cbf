/*
 * Unity asset holding the settings for HogUltAspect. It covers a rocket projectile config, a
 * targeting config that filters who takes damage, rocket spawn timing and placement, and a damage
 * zone placed relative to the player. It also sets how many shots must pass before a target may be
 * picked again. HogUltAspect reads it through GetConfig.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using global::Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  /// <summary>
  /// The menu entry lets designers create instances from Unity's Create menu under the given path.
  /// </summary>
  [CreateAssetMenu(fileName = "HogUltAspect", menuName = "Configs/AspectConfigs/Other/HogUltAspect")]
  [System.Serializable]
  public class HogUltAspectConfig : AspectConfigBase<IHogUltAspect, HogUltAspect>
  {
    [Header("Custom Options")]
    [Space]
    public GameObjectConfig RocketProjectile;
    [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
    public Core.Configs.TargetingSystem.TargetingConfig TargetingConfig;

    [Header("Spawning")]
    public float RocketSpawningStartTimeout = 1.0f;
    public float RocketPerSecond = 4;
    public float RocketDistanceSpawn = 1.5f;
    public float RocketHeightSpawn = 2f;
    public float RocketRadiusSpawn = 1f;

    [Tooltip("Зона поражения, её размер. Расстояние перед игроком.")]
    [Header("Targeting")]
    public float ZoneOfDefeatRange = 5;

    [Tooltip("Зона поражения, её размер в ширину.")]
    public float ZoneOfDefeatWidth = 5;

    [Tooltip("Размещение зоны поражение относительно игрока вперёд (или назад, если значение отрицательное)")]
    public float ZoneOfDefeatOffset = 1;

    [Tooltip("Через столько выстрелов может быть выбрана цель снова, если по ней был произведён залп один раз")]
    public int TargetAgainCount = 3;
  }
}
