/*
 * Base for tutorial assistant components that toggle a reminder object by castability. UpdateLogic
 * hides the reminder when casting is impossible and otherwise defers to the subclass's
 * CanCastUpdateLogic.
 */
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
    public abstract class AbilitiesTutorialAssistantSharedLogic : MonoBehaviour
    {
        /// <summary>
        /// Evaluated on every access, so it always reads the current Core.Client.Game.Data.
        /// </summary>
        protected static Core.Shared.GameLogic.DataContainers.GameDataContainer Data => Core.Client.Game.Data;

        #pragma warning disable 0649
        [SerializeField] protected GameObject reminderObject;
        #pragma warning restore 0649

        public virtual void UpdateLogic(bool canCast)
        {
            if (!canCast)
            {
                reminderObject.SetActive(false);
            }
            else
            {
                CanCastUpdateLogic();
            }
        }

        public abstract void CanCastUpdateLogic();
    }
}
