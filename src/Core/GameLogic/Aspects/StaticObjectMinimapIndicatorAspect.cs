/*
 * Turns on a fixed minimap element, chosen by the element id in the config, for a static object.
 * If the static items handler does not exist yet, a named coroutine polls for it every half second
 * in real time and activates the element once it appears. Release stops that coroutine and
 * deactivates the element.
 */
using System.Collections;

using Assets.Scripts.UI.MiniMap.Indicators;

using ClientMigration.Core.UI.MiniMap;

using Core.Shared.GameLogic.Aspects.Configs;

using UnityEngine;


namespace Core.GameLogic.Aspects
{
    public class StaticObjectMinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        private const string ActivateElementCoroutineName = "ActivateElementCoroutine";
        
        private const float WaitInstantiateElementsOffset = 0.5f;
        
        /// <summary>
        /// The element id is appended so each element's polling coroutine has its own name and
        /// Release can stop exactly that one.
        /// </summary>
        private string UniqueActivateElementCoroutineName => $"{ActivateElementCoroutineName}{Config.ElementId}";

        private StaticObjectMinimapIndicatorAspectConfig Config => GetConfig<StaticObjectMinimapIndicatorAspectConfig>();

        /// <summary>
        /// Left empty: the element is driven through the static items handler, not through a
        /// movable indicator.
        /// </summary>
        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        { }
        
        public override void Release()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(UniqueActivateElementCoroutineName);

            MinimapStaticItemsHandler.Instance?.Deactivate(Config.ElementId);
        }

        public override void AllAspectsStarted()
        {
            if (MinimapStaticItemsHandler.Instance == null)
            {
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(
                      UniqueActivateElementCoroutineName, 
                      WaitAndInstantiateElement());
            }
            else
            {
                MinimapStaticItemsHandler.Instance.ActivateElement(Config.ElementId);
            }
        }

        private IEnumerator WaitAndInstantiateElement()
        {
            while (true)
            {
                // Real-time waiting keeps the polling running even when game time scale is zero.
                yield return new WaitForSecondsRealtime(WaitInstantiateElementsOffset);

                if(MinimapStaticItemsHandler.Instance != null)
                    break;
            }
            
            // Reached only after the loop has seen a non-null handler.
            MinimapStaticItemsHandler.Instance.ActivateElement(Config.ElementId);
        }
    }
}
