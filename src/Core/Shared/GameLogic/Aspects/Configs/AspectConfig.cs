using System;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг аспекта, который описывает основные методы для взаимодействия с аспектами.
    /// </summary>
    public abstract class AspectConfig : Config<IAspect, IGameObject>, IGetType
    {
        #region IGetType

        /// <summary>
        /// Тип интерфейса аспекта, для которого этот конфиг.
        /// </summary>
        public abstract Type ObjectInterfaceType { get; }

        /// <summary>
        /// Тип реализации для этого аспекта.
        /// </summary>
        public abstract Type ObjectType { get; }

        #endregion
    }
}
