/*
 * Inspector-assignable condition that a recommendation requires to be true.
 */
namespace UI.UGUI.Recommendations {
    using UnityEngine;

    public abstract class RecommendationConditionConfig : ScriptableObject {
        public abstract bool ConditionPerformed();
    }
}
