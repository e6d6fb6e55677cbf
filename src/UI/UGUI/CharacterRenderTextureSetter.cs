/*
 * Shows a character in a RawImage by spawning a camera far from the scene and rendering it into a
 * render texture. Before each new setup, Release tears down the previous texture and camera.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

namespace UI.UGUI
{
    public class CharacterRenderTextureSetter : CharacterRenderTextureCreator
    {
        public void SetCharacter(string characterId, RawImage targetRawImage)
        {
            Release();
            // The offset grows with every call, so each new camera spawns at a different point
            // from the ones before it.
            currentCameraOffset += offsetToAdd;
            createdCamera = Instantiate(characterCameraPrefab, new Vector3(0, 555f, 555f) + currentCameraOffset, Quaternion.identity);
            CreateRenderTexture(targetRawImage, characterId);
            TryApplyOffsetToCharacter(targetRawImage.gameObject, characterId);
        }

        public override void Release()
        {
            createdRenderTexture?.Release();

            if (createdRenderTexture != null)
                Destroy(createdRenderTexture);

            if (createdCamera != null)
                Destroy(createdCamera);
        }
    }
}
