/*
 * Toggles GameObjects whenever this component is enabled: entries in activateOnEnable are switched
 * on and entries in deactivateOnEnable are switched off. On disable, only entries marked
 * BothActions are reverted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public class ActivateGameObjectsHelper : MonoBehaviour
    {
        public List<ActivateObject> activateOnEnable = new List<ActivateObject>();

        public List<ActivateObject> deactivateOnEnable = new List<ActivateObject>();

        private void OnEnable()
        {
            // A null or empty list is skipped. Each entry's Object is used without a null check,
            // so every entry needs an object assigned.
            if (activateOnEnable != null && activateOnEnable.Count > 0)
            {
                foreach (var item in activateOnEnable)
                {
                    item.Object.SetActive(true);
                }
            }

            // The deactivate list runs after the activate list, so an object listed in both ends
            // up inactive after OnEnable.
            if (deactivateOnEnable != null && deactivateOnEnable.Count > 0)
            {
                foreach (var item in deactivateOnEnable)
                {
                    item.Object.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only entries marked BothActions are touched here, and they get the opposite of the state
        /// that OnEnable gives them. All others keep whatever state they have at that point.
        /// </summary>
        private void OnDisable()
        {
            if (activateOnEnable != null && activateOnEnable.Count > 0)
            {
                foreach (var item in activateOnEnable)
                {
                    if (item.ActivateOption == ActivateOption.BothActions)
                    {
                        item.Object.SetActive(false);
                    }
                }
            }
            // The deactivate list is again processed second, so an object in both lists with
            // BothActions set ends up active after OnDisable.
            if (deactivateOnEnable != null && deactivateOnEnable.Count > 0)
            {
                foreach (var item in deactivateOnEnable)
                {
                    if (item.ActivateOption == ActivateOption.BothActions)
                    {
                        item.Object.SetActive(true);
                    }
                }
            }
        }
    }
}
