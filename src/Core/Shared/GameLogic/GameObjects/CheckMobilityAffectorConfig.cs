/*
 * Asset config for reacting to standing still. After DownTime without movement, the action and
 * affector lists apply. DisposeActionConfig covers movement that resumes after they were imposed,
 * per the editor descriptions. CreateAffector wraps the config in a CheckMobilityAffector.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "CheckMobilityAffector", menuName = "Configs/AffectorsConfigs/Other/CheckMobilityAffector")]
    public class CheckMobilityAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The field shares its name with its element type, so inside this class the bare name
        /// ActionConfig can denote either.
        /// </summary>
        [SerializeFieldName("ActionConfig", "экшен, который накладывается, если недвигаться в течении некоторого времени")]
        [SerializeField]
        public ActionConfig[] ActionConfig;

        [SerializeField]
        [SerializeFieldName("DisposeActionConfig", "экшен который вызывается если движения начато и при этом, до этого были наложены аффекторы")]
        public ActionConfig[] DisposeActionConfig;
        
        /// <summary>
        /// Same naming overlap as ActionConfig: the field AffectorConfig shadows the base type name
        /// inside this class.
        /// </summary>
        [SerializeFieldName("AffectorConfig", "аффектор который накладывается если недвигаться в течении некоторого времени")]
        [SerializeField]
        public AffectorConfig[] AffectorConfig;

        /// <summary>
        /// Defaults to 1 when an asset leaves it unchanged.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("DownTime", "время в течении которого нужно недвигаться чтобы выполнился экшен и наложился аффектор")]
        public float DownTime = 1;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckMobilityAffector(this);
        }
    }
}
