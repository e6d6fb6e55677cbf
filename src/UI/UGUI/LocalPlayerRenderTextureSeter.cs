/*
 * Shows the local player's render texture in this object's RawImage. The image is hidden on Awake
 * and shown with the shared texture on enable if one exists. Start subscribes OnEnable to the
 * texture-change event and HideRenderImage to the destroy event, so later changes are applied too.
 * OnDestroy removes the same handlers.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class LocalPlayerRenderTextureSeter : MonoBehaviour
    {
        private RawImage renderRawImage;

        private void Awake()
        {
            renderRawImage = GetComponent<RawImage>();
            if (renderRawImage != null)
            {
               renderRawImage.enabled = false;
            }
            
        }

        private void OnEnable()
        {
            // With no texture the image is left as it was, which is hidden unless it was shown
            // earlier.
            if (MatchSlotsCharacterUIHandler.LocalPlayerRenderTexture == null)
                return;

            if (renderRawImage != null)
            {
                renderRawImage.enabled = true;
                renderRawImage.texture = MatchSlotsCharacterUIHandler.LocalPlayerRenderTexture;
            }
                
        }
        
        [UsedImplicitly]
        private void Start()
        {
            // The subscription lasts from Start to OnDestroy, so events reach these handlers even
            // while the object is disabled.
            MatchSlotsCharacterUIHandler.onChangeRenderTexture += OnEnable;
            MatchSlotsCharacterUIHandler.onDestroyRenderTexture += HideRenderImage;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            MatchSlotsCharacterUIHandler.onChangeRenderTexture -= OnEnable;
            MatchSlotsCharacterUIHandler.onDestroyRenderTexture -= HideRenderImage;
        }

        private void HideRenderImage()
        {
            if(renderRawImage != null)
            {
                renderRawImage.enabled = false;
            }            
        }
    }
}
