/*
 * Tints an icon white when a supplied availability check is true and gray when it is false. The
 * check and the recoloring callback are handed to a ChangeWatcher, and the owner must call
 * UpdateColorIfNeed, since nothing here polls on its own.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using System;
    using Assets.Scripts.UI.Common;
    using UnityEngine;
    using UnityEngine.UI;

    public class IconAvailableColorController
    {
        private Image icon;
        private ChangeWatcher<bool> isAvailableWatcher;

        private Color inactiveColor = Color.gray;
        private Color activeColor = Color.white;


        public IconAvailableColorController(Image icon, Func<bool> isAvailable)
        {
            this.icon = icon;
            isAvailableWatcher = new ChangeWatcher<bool>(isAvailable, OnAvailableStateChanged);
        }

        private void OnAvailableStateChanged(bool isAvailable)
        {
            icon.color = isAvailable ? activeColor : inactiveColor;
        }

        /// <summary>
        /// This is the only place the watcher is asked to check; until it calls
        /// OnAvailableStateChanged, the icon keeps whatever color it has.
        /// </summary>
        public void UpdateColorIfNeed()
        {
            isAvailableWatcher.CheckChanges();
        }
    }
}
