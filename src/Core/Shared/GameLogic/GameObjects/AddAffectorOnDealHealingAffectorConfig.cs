/*
 * Configures an affector that, per its description, checks dealt healing or damage for a context
 * id and, when found, applies affectors to the target. CreateAffector passes this config, not the
 * owner, to AddAffectorOnDealHealingAffector.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("Аффектор, который проверяет на нанесение хила или дамага определенный контекст и если он существует - навешиваем аффектор на цель")]
    [UnityEngine.CreateAssetMenu(fileName = "AddAffectorOnDealHealingAffector", menuName = "Configs/AffectorsConfigs/Other/AddAffectorOnDealHealingAffector")]
    [System.Serializable]
    public class AddAffectorOnDealHealingAffectorConfig : AffectorConfig
    {
        [UnityEngine.SerializeField]
        [SerializeFieldName("ContextId", "айдишник, который будет лежать в контексте дамага")]
        public string ContextId;

        /// <summary>
        /// Nested affector configs that, per the description, are put on the target.
        /// </summary>
        [UnityEngine.SerializeField]
        [SerializeFieldName("AffectorConfig", "аффекторы которые будут наложенны на цель")]
        public AffectorConfig[] AffectorConfig;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AddAffectorOnDealHealingAffector(this);
        }
    }
}
