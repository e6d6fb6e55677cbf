/*
 * Abstract base for equipment pickers built from button objects. Subclasses set up their buttons
 * in Init, answer id lookups and handle selection, and report through OnAcceptSelection and
 * OnNewSelection. Shared default behaviour and the logic that reads an id from a button live here.
 */
using System.Collections.Generic;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using Tutorial.DynamicTutorial;
using UnityEngine;

namespace UI.UGUI
{
    public abstract class EquipmentSelector : MonoBehaviour
    {
        public delegate void OnSelection(string id);

        public OnSelection OnAcceptSelection;
        public OnSelection OnNewSelection;
        public abstract void Init(IEnumerable<GameObject> buttonsArray);
        public abstract bool IsSelectorId(string id);
        public abstract void SelectFirst();
        public abstract GameObject GetButton(string id);

        public virtual void UpdateState()
        {
        }

        /// <summary>
        /// The default ignores buttonId and falls back to SelectFirst.
        /// </summary>
        public virtual void ForceSelectButtonId(string buttonId)
        {
            SelectFirst();
        }

        public virtual void UpdateUpgradeNowPrice(string newValue, bool available)
        {
        }

        public virtual bool IsUniqueItem(string id)
        {
            return UniqueItemsManager.IsUniqueItem(id);
        }

        /// <summary>
        /// Ids are checked in this order: a non-empty SpriteIdUIHandler id, then a non-empty
        /// UIHandler unique name, then the GunId when the UIHandler is a WeaponUIHandler; the
        /// result is an empty string for a null or destroyed button, or when none of these match.
        /// </summary>
        public static string GetButtonId(GameObject btn)
        {
            if (!btn)
            {
                return string.Empty;
            }

            var spriteIdHandler = btn.GetComponent<SpriteIdUIHandler>();
            if (spriteIdHandler != null && !string.IsNullOrEmpty(spriteIdHandler.id))
            {
                return spriteIdHandler.id;
            }

            var uiHandler = btn.GetComponent<UIHandler>();

            if (uiHandler != null && !string.IsNullOrEmpty(uiHandler.GetUniqueName()))
            {
                return uiHandler.GetUniqueName();
            }

            // Reached only when the unique name is empty, so a weapon handler's GunId serves as
            // the fallback.
            var weaponUISelected = uiHandler as WeaponUIHandler;

            if (weaponUISelected != null)
            {
                var weaponId = weaponUISelected.GunId;
                return weaponId;
            }

            return string.Empty;
        }
    }
}
