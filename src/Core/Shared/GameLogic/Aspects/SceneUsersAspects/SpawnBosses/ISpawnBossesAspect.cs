namespace Core.Shared.GameLogic.Aspects.SceneUsersAspects.SpawnBosses
{
    /// <summary>
    /// Aspect that spawns the bosses of the scene.
    /// </summary>
    public interface ISpawnBossesAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
