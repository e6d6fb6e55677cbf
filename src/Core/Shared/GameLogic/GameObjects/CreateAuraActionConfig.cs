/*
 * Aura variant of the create-object flow, whose CreateObject override is called by the sealed Use
 * of the base class. AddAffectors takes an object's active IAuraAspect and registers two kinds of
 * affector on it. Each InAuraAffectors config is applied on entry and removed on exit. Each
 * UpdatableAuraAffectors config is applied periodically. Both are passed the context's root object
 * and the context itself.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Создаёт ауру(зону). Которая может накладывать аффекторы на обьекты.")]
    public class CreateAuraActionConfig : CreateObjectActionConfig
    {
        /// <summary>
        /// Applied while an object is inside the aura and removed when it leaves.
        /// </summary>
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [ObjectIsCreated]
        [SerializeField] public AffectorConfig[] InAuraAffectors;

        /// <summary>
        /// Reapplied at a rate that the aura itself defines.
        /// </summary>
        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
        [SerializeField]
        public AffectorConfig[] UpdatableAuraAffectors;

        protected override IGameObject CreateObject(ProcessContext context)
        {
            return null;
        }
        
        private void AddAffectors(IGameObject rawObject, ProcessContext context)
        {
            // Objects without an active aura aspect get an error log and receive no affectors.
            var aura = rawObject.GetActiveAspect<IAuraAspect>();
            if (aura == null)
            {
                Debug.LogError("Please add aura aspect to aura object!");
                return;
            }

            // In-aura affectors are registered before updatable ones, and both arrays must be
            // non-null for the loops.
            foreach (var inAuraAffectorConfig in InAuraAffectors)
                aura.AddInAuraAffector(inAuraAffectorConfig, context.RootObject, context);

            foreach (var auraAffectorConfig in UpdatableAuraAffectors)
                aura.AddUpdatableAffector(auraAffectorConfig, context.RootObject, context);
        }
    }
}
