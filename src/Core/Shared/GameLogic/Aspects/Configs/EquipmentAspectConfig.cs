/*
 * Generic base for equipment aspect configs that adds one serialized default gun config, exposed
 * read-only through IEquipmentAspectConfig so that EquipmentAspect can build fallback guns.
 */
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    public abstract class EquipmentAspectConfig<TAspectInterface, TAspectRealization> : AspectConfigBase<TAspectInterface, TAspectRealization>, IEquipmentAspectConfig
        where TAspectInterface : IAspect
        where TAspectRealization : MonoBehaviour, IAspect
    {
        /// <summary>
        /// FormerlySerializedAs lets assets saved under the old field name DefaultGunConfig load
        /// into this field.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        [FormerlySerializedAs("DefaultGunConfig")]
        private global::Core.GameLogic.Guns.GunConfig defaultGunConfig;

        public global::Core.GameLogic.Guns.GunConfig DefaultGunConfig { get { return defaultGunConfig; } }
    }
}
