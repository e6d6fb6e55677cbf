/*
 * Asset config with a health-percentage threshold and two action lists, one for health below it
 * and one for health above it, per their descriptions. CreateAffector builds a
 * UseActionOnThePercentHealthAffector from the config.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "UseActionOnThePercentHealthAffector", menuName = "Configs/AffectorsConfigs/Other/UseActionOnThePercentHealthAffector")]
    public class UseActionOnThePercentHealthAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("PercentHealthOfTriggering", "процент хелсов, при котором будет срабатывать экшен")]
        public float PercentHealthOfTriggering;
        
        /// <summary>
        /// The editor label UseActionOnPercentHealth differs from the field name
        /// UseActionOnPercentHealthLess, which code must use.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("UseActionOnPercentHealth", "Юзаем экшен, если процент хелсов меньше необходимого условия")]
        public ActionConfig[] UseActionOnPercentHealthLess;

        /// <summary>
        /// The counterpart list, used when the health percentage is above
        /// PercentHealthOfTriggering.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("UseActionOnPercentHealthMore", "Юзаем экшен, если процент хелсов больше необходимого условия")]
        public ActionConfig[] UseActionOnPercentHealthMore;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new UseActionOnThePercentHealthAffector(this);
        }
    }
}
