/*
 * When the object awakes, picks one sprite at random from sourceSprites, assigns it to
 * targetImage, and resizes the image to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [RequireComponent(typeof(Image))]
    public class LoadingImagesRotator : MonoBehaviour
    {
        [SerializeField]
        private Image targetImage;

        [SerializeField]
        private Sprite[] sourceSprites;

        private void Awake()
        {
            SelectRandomImage();
        }

        private void SelectRandomImage()
        {
            // The integer overload of Random.Range excludes its upper bound, so any index it
            // returns is valid. sourceSprites must hold at least one sprite.
            var imageIndex = Random.Range(0, sourceSprites.Length);
            var newSprite = sourceSprites[imageIndex];
            targetImage.sprite = newSprite;
            targetImage.SetNativeSize();
        }
    }
}
