namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;

    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Health with max and extra health as modifiable values.
    /// </summary>
    public interface IHealthAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action<float> OnHealthChange { get; set; }

        ComplexFloatValue MaxHealth { get; }
        ComplexFloatValue ExtraHealth { get; }
               
        /// <summary>
        /// Возвращает количество очков жизни. 
        /// </summary>
        float CurrentHealth { get; }

        /// <summary>
        /// Возвращает процент здоровья(диапазон от 0% до 100%). 
        /// </summary>
        float HealthPercent { get; }


        /// <summary>
        /// Modifier that controls whether damage is applied.
        /// </summary>
        ComplexBoolValue IsDealDamage { get; }

        /// <summary>
        /// Присвоить урон.
        /// </summary>
        /// <param name="value">Отрицательное значение лечит IGameObject, положительное наносит урон.</param>
        void DealDamage(float value);
    }    
}
