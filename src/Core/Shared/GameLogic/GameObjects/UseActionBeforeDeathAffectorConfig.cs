/*
 * Asset config that lists actions which, per its description, fire before the owner dies.
 * CreateAffector builds a UseActionBeforeDeathAffector from the config alone.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visual;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор, который вызывает экшен перед смертью")]
    [CreateAssetMenu(fileName = "UseActionBeforeDeathAffector", menuName = "Configs/AffectorsConfigs/Other/UseActionBeforeDeathAffector")]
    public class UseActionBeforeDeathAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The field shares its name with its element type, so inside this class the bare name
        /// ActionConfig can denote either.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ActionConfig", "экшен, который будет срабатывать перед смертью")]
        public ActionConfig[] ActionConfig;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new UseActionBeforeDeathAffector(this);
        }
    }
}
