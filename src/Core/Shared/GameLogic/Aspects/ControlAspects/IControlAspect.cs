namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    using global::Core.Shared.GameLogic.Aspects.ControlAspects;
    
using System;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.ComplexValue;
    using global::Shared.Models;
    using global::Core.Shared.Factories;
    using global::Shared.UnityHelpers;
    

    /// <summary>
    /// Player input state for moving and firing, plus stun.
    /// </summary>
    public interface IControlAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        /// <summary>
        /// Есть сигнал для перемещения.
        /// </summary>
        bool HasMoveInput { get; }

        /// <summary>
        /// Измененилось значение HasMoveInput
        /// </summary>
        Action<bool> OnChangeMoveInput { get; set; }

        /// <summary>
        /// Текущее состояние вызова функции стрельбы.
        /// </summary>
        bool HasFireInput { get; }

        /// <summary>
        /// Изменилось значение HasFireInput
        /// </summary>
        Action<bool> OnChangeFireInput { get; set; }

        /// <summary>
        /// Флаг обозначающий наложен ли эффект stun на игрока.
        /// </summary>
        ComplexBoolValue IsUnderStun { get; }

        /// <summary>
        /// Метод переотпраляющий сообщение перемещения
        /// </summary>
        void ResubmitMovementDirection();


        UnityEngine.Vector3 fireFacingDirection { get; }

        Action<UnityEngine.Vector3> OnCahngeFireDirection { get; set; }

        /// <summary>
        /// Raised with the new movement direction and the time it was set (-1 for now).
        /// </summary>
        Action<UnityEngine.Vector3, float> OnChangeMovementDirection { get; set; }
    }
}
