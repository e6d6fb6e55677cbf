using Assets.Scripts.UI.Abilities;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Towers
{
    /// <summary>
    /// Tower button of the battle HUD; its id is the tower type's name. A draggable button is
    /// dragged onto the field to build its tower.
    /// </summary>
    public class UITowerButton : UIUnlockableButton, IDragHandler, IEndDragHandler
    {
        private bool isDragged;

        public bool Draggable { get; set; }

        public Tower.Type TowerType { get; private set; }

        public override void Initialize(string id)
        {
            base.Initialize(id);
            TowerType = Tower.StringToTowerType(id);
            IsInteractable = true;
        }

        public void Initialize(Tower.Type towerType)
        {
            Initialize(towerType.ToString());
        }

        /// <summary>
        /// While dragged, the tower's ghost follows the finger over the building places.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (Draggable)
            {
                isDragged = BuildableAreasController.IsTowerDrag(TowerType);
            }
        }

        /// <summary>
        /// Dropped on a free place of the player's team, the tower is bought there; the finger is
        /// let go either way.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (isDragged)
            {
                isDragged = false;
                BuildableAreasController.OnTowerDrop();
                BuildableAreasController.ReleaseTouch();
            }
        }

        /// <summary>
        /// Leaves only the icon: the button can no longer be dragged or pressed.
        /// </summary>
        public void DisableElements()
        {
            Draggable = false;
            IsInteractable = false;
            this.enabled = false;
        }
    }
}
