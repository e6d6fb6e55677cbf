using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

using UnityEngine;
using UnityEngine.Audio;

namespace Core.Shared.GameLogic.Aspects.DoorAspects
{
    /// <summary>
    /// Конфиг аспекта подвижьного телепорта. 
    /// </summary>
    [CreateAssetMenu(fileName = "MovableTeleportVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/MovableTeleportVisualAspect")]
    [System.Serializable]
    public class MovableTeleportVisualAspectConfig : AspectConfigBase<IVisualAspect, MovableTeleportVisualAspect>
    {
        /// <summary>
        /// Объекты для анимации.
        /// </summary>
        public GameObject[] ObjectsForInstantiate;
        /// <summary>
        /// Конфиг спавнера боссов.
        /// </summary>
        public GameObjectConfig BossSpawnerConfig;
        /// <summary>
        /// Расстояние до блока перемещения.
        /// </summary>
		public float ToPointOffset;
        /// <summary>
        /// На сколько перемещать платформу.
        /// </summary>
        public float MovingValue;
        /// <summary>
        /// No summary here; the meaning comes from MovableTeleportVisualAspect, which uses this
        /// field.
        /// </summary>
        public float TimeToMove;
        public float PursueValue;
        /// <summary>
        /// Звук, играющий при перемещении.
        /// </summary>
        public AudioClip MoveLoopClip;
        /// <summary>
        /// Звук, играющий при остановке.
        /// </summary>
        public AudioClip StopClip;
        /// <summary>
        /// Микшер для этих клипов.
        /// </summary>
        public AudioMixerGroup MixerGroup;
    }
}
