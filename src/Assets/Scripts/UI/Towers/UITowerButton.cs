using Assets.Scripts.UI.Abilities;

namespace Assets.Scripts.UI.Towers
{
    /// <summary>
    /// Tower button of the battle HUD; its id is the tower type's name. A draggable button is
    /// dragged onto the field to build its tower.
    /// </summary>
    public class UITowerButton : UIUnlockableButton
    {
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
