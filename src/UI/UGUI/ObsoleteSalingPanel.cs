/*
 * On enable, runs a coroutine that performs up to three inventory maintenance steps in order: sell
 * obsolete items, convert old guns, and sell excess parts. Each step that runs shows the progress
 * content and waits for its callback before moving on. If any step ran, the panel finishes with
 * the complete label and button; otherwise the content is hidden. The excess-parts check happens
 * at most once per run of the program.
 */
using System;
using SolleTia.BackEnd;
using System.Collections;
using JetBrains.Annotations;
using SolleTia.BackEnd.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ObsoleteSalingPanel : MonoBehaviour
    {
        /// <summary>
        /// Static, so the flag is shared by all instances. It is cleared after the first check even
        /// when no excess parts were found.
        /// </summary>
        private static bool needChekExcessParts = true;

        public GameObject contentObject;

        public GameObject progressSprite;

        public GameObject completeLabel;

        public GameObject completeBtn;

        public void OnClose()
        {
            HideWindow();
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            // Restarts the sequence rather than running two copies when the object is re-enabled.
            StopAllCoroutines();
            StartCoroutine(MainCoroutine());
        }

        private IEnumerator MainCoroutine()
        {
            // During the tutorial nothing runs and the content is left as it is.
            if(TutorialManager.IsTutorialInProgress())
                yield break;
            
            // Records whether any step ran; it decides between showing completion and hiding at
            // the end.
            var inProgress = false;

            var waitingCallBack = false;

            // One callback is shared by all steps. It ignores the result and only ends the wait,
            // so the next step runs whether the previous one succeeded or not.
            Action<bool> callBack = result => { waitingCallBack = false; };

            if (PlayFabInventoryCtrl.HasObsoleteItems())
            {
                waitingCallBack = true;
                inProgress = true;

                ShowWindow();

                PlayFabInventoryCtrl.SellObsoleteItems(callBack);

                // Polls once per frame until the callback fires; disabling the object stops the
                // coroutine here.
                while (waitingCallBack)
                {
                    yield return null;
                }
            }

            if (PlayFabInventoryCtrl.HasOldGunsForConvert())
            {
                waitingCallBack = true;
                inProgress = true;

                ShowWindow();
                PlayFabInventoryCtrl.ConvertOldGuns(callBack);

                while (waitingCallBack)
                {
                    yield return null;
                }
            }

            if (needChekExcessParts)
            {
                var saler = ExcessPartsSaler.AddTo(gameObject);
                // The check must fill HasExcessParts synchronously, because the flag is read on
                // the next line.
                saler.FindExcessParts();

                if (saler.HasExcessParts)
                {
                    waitingCallBack = true;
                    inProgress = true;

                    ShowWindow();

                    saler.StartSale(callBack);

                    while (waitingCallBack)
                    {
                        yield return null;
                    }
                }

                needChekExcessParts = false;
            }

            if (inProgress)
            {
                StopProgress();
            }
            else
            {
                HideWindow();
            }
        }

        /// <summary>
        /// Each element is null-checked, so any of them can be left unassigned.
        /// </summary>
        protected void ShowWindow()
        {
            if (contentObject)
            {
                contentObject.SetActive(true);
            }

            if (progressSprite)
            {
                progressSprite.SetActive(true);
            }

            if (completeLabel)
            {
                completeLabel.SetActive(false);
            }

            if (completeBtn)
            {
                completeBtn.SetActive(false);
            }
        }

        protected void StopProgress()
        {
            if (progressSprite)
            {
                progressSprite.SetActive(false);
            }

            if (completeLabel)
            {
                completeLabel.SetActive(true);
            }

            if (completeBtn)
            {
                completeBtn.SetActive(true);
            }
        }

        protected void HideWindow()
        {
            if (contentObject != null)
            {
                contentObject.SetActive(false);
            }
        }
    }
}
