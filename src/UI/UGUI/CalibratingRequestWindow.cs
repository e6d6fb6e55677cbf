/*
 * A dialog with apply, cancel and repeat buttons; each click raises its event through SafeInvoke
 * and then hides the window. Show sets or reads whether the window's game object is active.
 */
using System;
using Assets.Scripts.UI.Extensions;
using Core;
using UnityEngine;

namespace UI.UGUI
{
    public class CalibratingRequestWindow: MonoBehaviour
    {
        public event Action OnApplyCalibrating;
        public event Action OnCancelCalibrating;
        public event Action OnRepeatCalibrating;

        public bool Show
        {
            set { gameObject.SetActive(value); }
            get { return gameObject.activeSelf; }
        }

        public void OnClickApply()
        {
            // The event runs before deactivation, so handlers still see the window active.
            OnApplyCalibrating.SafeInvoke();
            gameObject.SetActive(false);
            
        }

        public void OnClickCancel()
        {
            OnCancelCalibrating.SafeInvoke();
            gameObject.SetActive(false);
        }

        public void OnClickRepeat()
        {
            OnRepeatCalibrating.SafeInvoke();
            gameObject.SetActive(false);
        }
    }
}
