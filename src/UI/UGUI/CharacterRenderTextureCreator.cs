/*
 * Renders a character model into a RawImage. A camera rig is spawned far from the scene at an
 * offset that grows with each call, and a RenderTexture sized to the image's rect becomes both
 * that camera's target and the image's texture. The model is then built under the rig's
 * MenuCharacterAnimCtrl. CreateCharacterRenderTexture must run before Release, which frees the
 * texture, the rig and this object together.
 */
using Core.Visuals;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public partial class CharacterRenderTextureCreator : MonoBehaviour
    {
        [SerializeField] 
        protected GameObject characterCameraPrefab;

        [SerializeField]
        public CharacterOffset[] charactersOffsets;

        protected GameObject createdCamera;
        protected RenderTexture createdRenderTexture;

        /// <summary>
        /// offsetToAdd is set once for the type; each CreateCharacterRenderTexture call adds it to
        /// currentCameraOffset, so successive rigs are spread 10 units apart along x.
        /// </summary>
        static CharacterRenderTextureCreator()
        {
            offsetToAdd = new Vector3(10f, 0f, 0f);
        }

        public void CreateCharacterRenderTexture(string characterId, GameObject createdUIElement = null)
        {
            currentCameraOffset += offsetToAdd;
            // The rig must exist before CreateRenderTexture, which looks up its Camera and
            // MenuCharacterAnimCtrl children. After one step from a zero offset it spawns at (10,
            // 555, 555).
            this.createdCamera = Instantiate(this.characterCameraPrefab, new Vector3(0, 555, 555) + currentCameraOffset, Quaternion.identity);
            RawImage rawImage = this.GetComponent<RawImage>();
            CreateRenderTexture(rawImage, characterId);
            TryApplyOffsetToCharacter(createdUIElement, characterId);
        }

        protected virtual void CreateRenderTexture(RawImage rawImage, string characterId)
        {
            RectTransform mRectTransform = rawImage.GetComponent<RectTransform>();
                
            // The rect size is truncated to whole pixels, e.g. 200.7 × 300.2 gives 200 × 300, with
            // a 16-bit depth buffer and 2x multisampling.
            this.createdRenderTexture = new RenderTexture(
                    (int)mRectTransform.rect.width, 
                    (int)mRectTransform.rect.height, 16,
                    RenderTextureFormat.ARGB32)
                {
                    antiAliasing = 2
                };
            this.createdRenderTexture.Create();

            Camera cameraComponent = this.createdCamera.GetComponentInChildren<Camera>();
            cameraComponent.targetTexture = this.createdRenderTexture;
            
            rawImage.texture = this.createdRenderTexture;
                
            MenuCharacterAnimCtrl modelAnimCtrl = this.createdCamera.GetComponentInChildren<MenuCharacterAnimCtrl>();

            characterId.CreateModelForMenu(modelAnimCtrl.transform, null);
        }

        /// <summary>
        /// Does nothing when target is null or no entry matches; the first entry whose CharacterId
        /// equals characterId sets the anchored position and ends the search.
        /// </summary>
        protected void TryApplyOffsetToCharacter(GameObject target, string characterId)
        {
            if(target == null)
            {
                return;
            }
            foreach(var item in this.charactersOffsets)
            {
                if(item.CharacterId == characterId)
                {
                    target.GetComponent<RectTransform>().anchoredPosition = item.Offset;
                    return;
                }
            }
        }

        /// <summary>
        /// Frees the GPU memory before destroying the texture object, then removes the camera rig
        /// and this GameObject; it needs CreateCharacterRenderTexture to have run first.
        /// </summary>
        public virtual void Release()
        {
            this.createdRenderTexture.Release();
            Destroy(this.createdRenderTexture);
            Destroy(this.createdCamera);
            Destroy(this.gameObject);
        }
    }
}
