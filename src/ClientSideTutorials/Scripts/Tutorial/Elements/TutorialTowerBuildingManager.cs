/*
 * Handles pointer presses on the tutorial's build surface. A press raycasts from the mouse
 * position against each buildable area's collider, and the first hit becomes LastArea, is
 * broadcast through OnSetLastArea and gets the tower picker image attached to it on the canvas. A
 * press that hits no area hides the picker. IsPressed tracks whether the pointer is down, and
 * Awake exposes the latest instance as Instance.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using Assets.Scripts.UI.Healthbars;
    using ClientSideTutorials.Aspects;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class TutorialTowerBuildingManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public static TutorialTowerBuildingManager Instance;

        public bool IsPressed = false;

        [SerializeField] private TutorialBuildableAreaAspect[] areas;

        [SerializeField] private UIAttachedElement towersImage;

        public TutorialBuildableAreaAspect LastArea;

        [SerializeField] private Canvas canvas;

        public static System.Action<TutorialBuildableAreaAspect> OnSetLastArea;

        public void OnPointerDown(PointerEventData eventData)
        {
            this.IsPressed = true;

            Vector2 tmpPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(tmpPoint.x, tmpPoint.y));

            if (this.areas != null && this.areas.Length > 0)
            {
                foreach (TutorialBuildableAreaAspect area in this.areas)
                {
                    // Areas are tested in array order against a 100-unit ray, so overlapping
                    // colliders resolve to the earliest listed area.
                    if (area.AreaCollider.Raycast(ray, out hit, 100f))
                    {
                        LastArea = area;
                        OnSetLastArea?.Invoke(LastArea);
                        WriteButtons();
                        return;
                    }
                }
            }

            this.HideButtons();
        }

        /// <summary>
        /// Needs LastArea set, since it anchors the picker to that area's transform.
        /// </summary>
        public void WriteButtons()
        {
            this.towersImage.Initialize(this.canvas, this.LastArea.transform);
            this.towersImage.gameObject.SetActive(true);
        }

        public void HideButtons()
        {
            this.towersImage.gameObject.SetActive(false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.IsPressed = false;
        }

        public void Awake()
        {
            Instance = this;
        }
    }
}
