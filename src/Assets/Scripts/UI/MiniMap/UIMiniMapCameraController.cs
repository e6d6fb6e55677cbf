/*
 * Turns taps and drags on the minimap into camera moves. Initialize must run first to store the
 * world and minimap bounds, the rotation flag and the RectTransform. Every pointer-down or drag
 * then converts the pointer into a fraction of the minimap and points the tactic camera at the
 * matching world position.
 */
using Core.Shared.GameLogic.Aspects.Visual;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMiniMapCameraController : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        [SerializeField] private Vector2 cameraOffset;

        private Bounds worldBounds;
        private Bounds containerBounds;
        private RectTransform rectTransform;
        private bool needRotate;
      
        public void Initialize(Bounds world, Bounds container, bool needRotate)
        {
            this.needRotate = needRotate;
            rectTransform = transform as RectTransform;
            worldBounds = world;
            containerBounds = container;
        }

        public void OnDrag(PointerEventData eventData)
        {
            MoveCameraToPosition(eventData.position);       
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            MoveCameraToPosition(eventData.position);
        }

        private void MoveCameraToPosition(Vector2 position)
        {
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, position, null, out localPoint);
            var normalizedPosition = Vector2.zero;
            // Container size must be non-zero on both axes. Example: container 200x100, local
            // point (50,25) and no rotation give (0.25,0.25); with world size 400x300, x =
            // 0.25*300 = 75 and y = 0.25*400 = 100.
            normalizedPosition.x = localPoint.x / containerBounds.Size.x;
            normalizedPosition.y = localPoint.y / containerBounds.Size.y;
            // With rotation each fraction is mirrored, so (0.25,0.25) becomes (0.75,0.75) for a
            // minimap viewed upside down.
            normalizedPosition.x = needRotate ? 1 - normalizedPosition.x : normalizedPosition.x;
            normalizedPosition.y = needRotate ? 1 - normalizedPosition.y : normalizedPosition.y;
            var x = normalizedPosition.x * worldBounds.Size.y;
            var y = normalizedPosition.y * worldBounds.Size.x;

            // The tactic camera is started even when no camera aspect exists yet; in that case no
            // target is set.
            TouchCtrl.StartTacticCamera();
            if (CameraVisualAspect.Instance == null)
            {
                return;
            }
            // Minimap vertical maps to world X counted back from the right edge, and minimap
            // horizontal maps to world Z. In the example, world X = LeftBottom.x + offset.x + 300
            // and Z = LeftBottom.y + offset.y + 75.
            CameraVisualAspect.Instance.SetLookAtWorldPosition(new Vector3(worldBounds.LeftBottom.x + cameraOffset.x + (worldBounds.Size.x - y), 0, worldBounds.LeftBottom.y + cameraOffset.y + x), false);
        }
    } 
}
