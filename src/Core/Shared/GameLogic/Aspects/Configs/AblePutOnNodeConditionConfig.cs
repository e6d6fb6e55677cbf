/*
 * Condition asset that stores a node id and a buildable area id for placing a tower. The overload
 * that takes a context returns false for every input, and the two-object overload throws.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "AblePutOnNodeConditionConfig", menuName = "Configs/Condition/AblePutOnNodeConditionConfig")]
    [System.Serializable]
    public class AblePutOnNodeConditionConfig : ConditionConfig
    {
        [SerializeFieldName("NodeId","Идентификатор узла, на котором строится башня")]
        [SerializeField]
        public string NodeId;

        [SerializeFieldName("BuildableAreaId","Идентификатор блока, на котором строится башня")]
        [SerializeField]
        public string BuildableAreaId;

        /// <summary>
        /// This overload throws on every call, so callers must use the overload that takes a
        /// ProcessContext.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            throw new System.Exception("We can't validate this condition without context!!!");
        }

        /// <summary>
        /// Returns false for any context, caster and target, and the stored ids are not read here.
        /// </summary>
        public override bool GetCondition(ProcessContext context, string casterId, string targetId)
        {
            return false;
        }
    }
}
