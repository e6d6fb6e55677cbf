/*
 * Observer for the damage and healing its owner deals. Notify and NotifyHeal take a context value
 * and a victim, which matches the signatures of the OnDealDamage and OnDealHealing callbacks. The
 * running totals are exposed as floats.
 */
namespace Core.Shared.GameLogic.Aspects
{
	using System;
    using UnityEngine.Networking;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.ComplexValue;
    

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
