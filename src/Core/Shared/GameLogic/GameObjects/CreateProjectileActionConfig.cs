/*
 * Projectile variant that plugs into the sealed Use of CreateObjectActionConfig through its
 * CreateObject override.
 */
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("Action создания проджектайла")]
    [ItsCreateIGameObject]
    public class CreateProjectileActionConfig : CreateObjectActionConfig
    {
        protected override IGameObject CreateObject(ProcessContext context)
        {
            return null;
        }
    }
}
