/*
 * Asset config for teleporting, with a delay before the teleport and a MoveToObject setting that
 * decides the movement condition. CreateAffector builds a TeleportAffector from the config and
 * drops the owner argument.
 */
using System;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TeleportAffector", menuName = "Configs/AffectorsConfigs/Other/TeleportAffector")]
    public class TeleportAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("PreTimeTeleport", "Время перед телепортации")]
        [SerializeField]
        public float PreTimeTeleport;
        
        /// <summary>
        /// Per its description, decides the condition under which movement happens.
        /// </summary>
        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
        [SerializeField]
        public MoveToObject MoveToObject;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TeleportAffector(this);
        }
    }
}
