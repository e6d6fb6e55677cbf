/*
 * Sets a bool and a LogicalModificationType for an affector that, per its description, lets the
 * object pass through others. CreateAffector builds a GhostLayerAffector from this config and
 * ignores owner.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "GhostLayerAffectorConfig", menuName = "Configs/AffectorsConfigs/Other/GhostLayerAffectorConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Эффектор госта, короче можешь бегать сквозь других")]
    public class GhostLayerAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("GhostModificator", "если тру то будем бегать сквозь других")]
        public bool GhostModificator;
        /// <summary>
        /// A LogicalModificationType rather than the NumberModificaionType used by the numeric
        /// configs, matching the bool GhostModificator above.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public LogicalModificationType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new GhostLayerAffector(this);
        }
    }
}
