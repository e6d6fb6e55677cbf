/*
 * Abstract base asset for gun trace visuals. It holds the spawn mode, the minimum delay between
 * spawns, a toggle for aiming at a target, a horizontal half-spread and a range-correction flag.
 * GunLongRangeTracesControllerConfig derives from it.
 */
using Core.Visual.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public abstract class GunTracesControllerBaseConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        [Tooltip("Принцип спавна трейсов")]
        public TracesSpawnType SpawnType;

        [SerializeField]
        [Tooltip("Минимальная задержка между спавнами")]
        public float MinSpawnDelay;

        [Tooltip("Проверяет, есть ли необходимость стрелять не по направлению взгляда, а в конкретную цель")]
        [SerializeField]
        public bool ShootToTarget;

        /// <summary>
        /// This is a half angle, so a value of 15 gives a 30-degree cone.
        /// </summary>
        [SerializeField]
        [Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
        public float SpreadAngel;

        [Tooltip("Рейкасты на сервере исходят из центра обьекта, а значит длинну полёта нужно скореектировать, на дистанцию выступания пушки.")]
        [SerializeField]
        public bool RayCastDistanceCorrector = true;
    }
}
