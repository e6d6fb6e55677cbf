/*
 * Activates or deactivates all listed objects together. The starting state comes from defaultShow,
 * and the current state is remembered so Switch can flip it.
 */
namespace Assets.Scripts.UI.NGUI.HUD
{
    using UnityEngine;
    
    public class NGUIShowHide : MonoBehaviour
    {
        public GameObject[] objects;

        public bool defaultShow = true;

        /// <summary>
        /// Starts true, but Start overwrites it, so a Switch call before Start assumes the objects
        /// are shown and hides them.
        /// </summary>
        protected bool _showed = true;

        private void Start()
        {
            if (defaultShow == true)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void Switch()
        {
            if (_showed == true)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            _showed = true;

            // Every entry must be non-null. A null entry throws partway through, leaving the
            // earlier objects already changed while _showed is already updated.
            foreach (GameObject o in objects)
            {
                o.SetActive(true);
            }
        }

        public void Hide()
        {
            _showed = false;

            foreach (GameObject o in objects)
            {
                o.SetActive(false);
            }
        }
    }
}
