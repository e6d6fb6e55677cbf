/*
 * Asset config for an affector that creates actions on each tick. ActionConfigs lists the actions
 * and TimeTick sets the interval, which defaults to 1. CreateAffector passes the config and the
 * target to UseActionAffector.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг аффектора, вызывающего экшен  ")]
    [CreateAssetMenu(fileName = "UseActionAffectorConfig", menuName = "Configs/AffectorsConfigs/UseActionAffectorConfig")]
    [ItsCreateIGameObject()]
    public class UseActionAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// ObjectIsCreated marks these actions, in line with the class-level ItsCreateIGameObject
        /// attribute.
        /// </summary>
        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("Action", "Экшен, который создается при наложении эффектора, каждый тик")]
        public ActionConfig[] ActionConfigs;
        
        /// <summary>
        /// Interval between ticks. The description calls it the period for checking whether objects
        /// are in the zone.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Time Tick", "Время, раз в которое будет проверяться есть ли в зоне объекты")]
        public float TimeTick = 1f;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new UseActionAffector(this, target);
        }
    }
}
