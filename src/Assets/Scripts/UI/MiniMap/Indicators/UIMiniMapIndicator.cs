/*
 * Base minimap indicator that controls its content's visibility through both SetActive and a
 * canvas group; disabling fog of war forces the content visible. Initialize activates the object
 * and, when it is active, hides the content and disables updates until the end of the frame.
 * SetBattleTypeActiveState later switches updates, content and the snap-to-position flag together.
 */
using System.Collections;
using Assets.Scripts.UI.Common;
using Core;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIMiniMapIndicator : MonoBehaviour
    {
        [UsedImplicitly][SerializeField]
        protected GameObject content;
        [UsedImplicitly][SerializeField]
        protected CanvasGroup contentCanvas;

        protected bool isDestroyed;

        /// <summary>
        /// Read and cleared by UIMiniMapMovableIndicator, which snaps to the owner's position once
        /// when this is true.
        /// </summary>
        public bool isMoveImmediately;

        [UsedImplicitly][SerializeField]
        private bool useFogOfWar = true;

        public void Initialize()
        {
            InternalInitialize();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitEndOfFrame());
            }
        }

        protected void SetActiveContent(bool status)
        {
            // With fog of war turned off, content is always shown regardless of the requested
            // status.
            if (!useFogOfWar)
            {
                status = true;
            }
            content.SetActive(status);
            contentCanvas.alpha = status ? 1 : 0;
            contentCanvas.interactable = status;
        }

        protected bool GetActiveContent()
        {
            // Visibility is judged from alpha, which SetActiveContent keeps at 1 or 0 in step with
            // the content's active state.
            return contentCanvas.alpha > 0;
        }

        protected virtual void InternalInitialize()
        {
            if (!isDestroyed)
            {
                gameObject.SetActive(true);
            }
        }

        protected virtual void Update()
        {
        }

        protected bool IsVisibleInFogOfWar()
        {
            Debug.LogError("REMOVED");
            // Returns true only when fog of war is disabled for this indicator.
            return !useFogOfWar;
        }

        private void OnDestroy()
        {
            isDestroyed = true;
        }

        private IEnumerator WaitEndOfFrame()
        {
            enabled = false;
            SetActiveContent(false);
            yield return new WaitForEndOfFrame();
            enabled = true;
        }

        public void SetBattleTypeActiveState(bool state)
        {
            if (!useFogOfWar)
            {
                state = true;
            }
            enabled = state;
            isMoveImmediately = state;
            SetActiveContent(state);
        }

        public virtual void SetTeamColorType(IndicatorTeamColorType teamColorType)
        {
            
        }
    }
}
