namespace Core.GameLogic.Aspects.HealthAspects
{
    using Core.Shared.CombineValue;
using Core.Shared.GameLogic.Aspects;
using Shared.GameLogic;
using global::Shared.UnityHelpers;
using UnityEngine;

    using global::Core.Shared.GameLogic.GameObjects   ;

    /// <summary>
    /// Visual side of health: controls whether the owner's health status bar is shown, combined
    /// with a hide modifier.
    /// </summary>
    public interface IHealthVisualAspect : IAspect, IReleasable
    {
        /// <summary>
        /// Установить состояние шкалы здоровья
        /// </summary>
        /// <param name="state">Состояние (True = Активирован/Включен)</param>
        void SetStatusBarState(bool state);

        /// <summary>
        /// Модификатор сокрытия шкалы здоровья
        /// </summary>
        /// <remarks>
        /// Используется, когда пользователь хочет скрыть шкалу здоровья по умолчанию, после вызова метода /n
        /// SetStatusBarState, будет актуальном состоянии modificator выведенном на складывания Combine value /n
        /// </remarks>
        CombineBoolValue HideHealthModoficator { get; set; }
    }
}
