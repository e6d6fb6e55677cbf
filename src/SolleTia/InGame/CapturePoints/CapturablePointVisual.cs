/*
 * Drives a capture point's look: renderer scale shows capture progress, colour is set by callers,
 * and a UV step animation stops on its start frame while the point is locked. Init binds it to a
 * capturable aspect and to its owner's fog-of-war visibility, so progress updates wait while the
 * point is hidden and catch up when it becomes visible.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace SolleTia.InGame.CapturePoints
{
    public class CapturablePointVisual : MonoBehaviour
    {
        [SerializeField] 
        private UVStepAnimation uvStepAnimation;
        [SerializeField]
        private Renderer[] pointRenderers;

        private ICapturableAspect capturablePointAspect;
        /// <summary>
        /// Starts true, so progress shows until fog-of-war visibility says otherwise.
        /// </summary>
        private bool isPointVisible = true;

        public void Init(ICapturableAspect newPointAspect)
        {
            capturablePointAspect = newPointAspect;
            
            IFogOfWarActorAspect fogOfWarActorAspect = capturablePointAspect.Owner.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogOfWarActorAspect == null)
            {
                Debug.LogError("Point fog of war actor are null");
                // Without a fog-of-war aspect no callback is attached and isPointVisible stays
                // true.
                return;
            }
            fogOfWarActorAspect.OnVisibleChanged += OnPointVisibilityChanged;
            OnPointVisibilityChanged(fogOfWarActorAspect.IsVisible);
        }

        private void OnPointVisibilityChanged(bool value)
        {
            isPointVisible = value;
            if (isPointVisible && capturablePointAspect != null)
            {
                // On becoming visible, the scale catches up to the aspect's current percent.
                SetPointPercent(capturablePointAspect.GetCapturePercent);
            }
        }

        public void OnLockChanged(bool isLocked)
        {
            if (isLocked)
            {
                if (uvStepAnimation != null)
                    uvStepAnimation.StopAndSelectStartFrame();
            }
            else
            {
                if (uvStepAnimation != null)
                    uvStepAnimation.Play();
            }
        }

        public void SetPointColor(Color color)
        {
            // Accessing .material gives each renderer its own material copy before the colour is
            // set.
            foreach (Renderer rend in pointRenderers)
                rend.material.color = color;
        }

        public void SetPointPercent(float percent)
        {
            // While hidden, updates are skipped unless the aspect reports at least 0.96. E.g.
            // hidden at 0.5 keeps the old scale; hidden at 0.97 applies it.
            if (!isPointVisible && capturablePointAspect != null 
                && capturablePointAspect.GetCapturePercent < 0.96f)
            {
                return;
            }
            
            // Scales X and Y by percent and keeps Z at 1, so 0.5 halves the point's visible size.
            foreach (Renderer rend in pointRenderers)
                rend.transform.localScale = new Vector3(percent, percent, 1);
        }
    }
}
