using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Базовый класс для всех конфигов аспектов.
    /// </summary>
    /// <typeparam name="TAspectInterface">Тип интерфейса аспекта.</typeparam>
    /// <typeparam name="TAspectRealization">Тип реализации аспекта.</typeparam>
    public abstract class AspectConfigBase<TAspectInterface, TAspectRealization> : AspectConfig
        where TAspectInterface : IAspect
        where TAspectRealization : MonoBehaviour, IAspect
    {
        #region IGetType

        /// <summary>
        /// Тип интерфейса аспекта, для которого этот конфиг.
        /// </summary>
        public sealed override System.Type ObjectInterfaceType => typeof(TAspectInterface);

        /// <summary>
        /// Тип реализации для этого аспекта.
        /// </summary>
        public sealed override System.Type ObjectType => typeof(TAspectRealization);

        #endregion

        /// <summary>
        /// Создает аспект на основе конфига.
        /// </summary>
        /// <param name="owner">Владелец аспекта.</param>
        public override IAspect Create(IGameObject owner)
        {
            // A null owner is logged and gives null instead of throwing, so callers must handle a
            // null aspect.
            if (owner == null)
            {
                Debug.LogError($"Owner can't be null");
                return null;
            }

            // The aspect is not added here. The prefab must already carry a TAspectRealization
            // component, or creation fails.
            var aspect = owner.gameObject.GetComponent<TAspectRealization>();
            if (aspect != null)
            {
                aspect.Initialize(owner, this);
            }
            else
            {
                // On a missing component this logs the owner's config name, or nothing if that is
                // null, and still returns null.
                Debug.LogError(
                    $"Can't find Aspect on object! object: {owner.GameObjectConfig?.name} aspect config: {name}");
            }

            return aspect;
        }
    }
}
