/*
 * Holds a single string id naming the context entry that carries a heal amount.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, хилящего объект")]
    public class HealObjectActionConfig : ActionConfig
    {
        [UnityEngine.SerializeField]
        public string HealthCountContextId;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
