/*
 * Plays a two-phase transition on an Image by driving its material's _Cutoff float. Activate
 * starts the rising phase, and Update raises the value from 0 to 1 over TimeToSetActive seconds.
 * At the peak it restores player camera mode and calls TeleportToTarget. It then lowers the value
 * back to 0 and deactivates the object.
 */
using Core.Shared.GameLogic.Aspects.Visual;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class TeleportTransitionImage : MonoBehaviour
    {
        [SerializeField] private float TimeToSetActive = 0.3f;

        private Material selfMaterial;
        private bool setVisible;
        private float currentTime;

        public void Activate()
        {
            // The object stays active for the whole transition, so calls made while it runs are
            // ignored.
            if (gameObject.activeSelf)
                return;

            selfMaterial = GetComponent<Image>().material;
            selfMaterial .SetFloat ("_Cutoff", 0f);

            // Player camera mode stays blocked until the rising phase reaches its peak.
            CameraVisualAspect.PlayerModeAvaileable = false;
            setVisible = true;
            
            currentTime = 0;
            gameObject.SetActive(true);
        }


        private void Update()
        {
            if (setVisible)
            {
                currentTime += Time.deltaTime;
                float currentLerpValue = currentTime / TimeToSetActive;
                // With TimeToSetActive 0.3 and currentTime 0.32, the value is about 1.07, so it is
                // clamped to 1 and the phase flips to falling.
                if (currentLerpValue > 1)
                {
                    setVisible = false;
                    currentLerpValue = 1;

                    CameraVisualAspect.PlayerModeAvaileable = true;
                    CameraVisualAspect.Instance?.TeleportToTarget();
                }
                
				selfMaterial.SetFloat ("_Cutoff", currentLerpValue);
            }
            else
            {
                // The falling phase counts down from where the rising phase ended, so it lasts
                // about as long as the rise.
                currentTime -= Time.deltaTime;
                float currentLerpValue = currentTime / TimeToSetActive;
                if (currentLerpValue <= 0)
                {
                    gameObject.SetActive (false);
                    return;
                }

				selfMaterial.SetFloat ("_Cutoff", currentLerpValue);
            }
        }
    }
}
