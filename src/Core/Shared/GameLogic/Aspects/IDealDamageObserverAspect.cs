namespace Core.Shared.GameLogic.Aspects
{
	using System;
    using UnityEngine.Networking;
    using global::Core.Shared.ValueObjects.StringValueObject;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.Pooling;
    using global::Core.Shared.PhysicsScene;
    using global::Core.Shared.ValueObjects.IntValueObject;
    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.ValueObjects.FloatValueObject;
    

    /// <summary>
    /// Records damage and healing dealt by the owner and keeps running totals.
    /// </summary>
    public interface IDealDamageObserverAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        void Notify(ContextFloatValue damage, IGameObject victim);
        void NotifyHeal(ContextFloatValue heal, IGameObject victim);

        Action<ContextFloatValue, IGameObject> OnDealDamage  { get; set; }
        Action<ContextFloatValue, IGameObject> OnDealHealing { get; set; }

        float TotalDealDamage  { get; }
        float TotalDealHealing { get; }
    }

}
