/*
 * Contract for collision tracking. It reports two groups, raw Unity GameObjects and game
 * IGameObjects, and each group has its own enter and exit callbacks, count, Contains check and
 * enumeration.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using System.Collections.Generic;

    using global::Core.Shared.GameLogic.GameObjects;

    public interface ICollisionAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        Action<UnityEngine.GameObject> OnObjectEnter { get; set; }
        Action<UnityEngine.GameObject> OnObjectExit  { get; set; }

        Action<IGameObject> OnGameObjectEnter { get; set; }
        Action<IGameObject> OnGameObjectExit  { get; set; }

        /// <summary>
        /// The two counts are kept separately, one for each group.
        /// </summary>
        int CountOfObjects     { get; }
        int CountOfGameObjects { get; }

        bool Contains(UnityEngine.GameObject obj);
        bool Contains(IGameObject obj);

        IEnumerable<UnityEngine.GameObject> GetObjectsEnumerable();
        IEnumerable<IGameObject> GetGameObjectsEnumerable();
    }
}
