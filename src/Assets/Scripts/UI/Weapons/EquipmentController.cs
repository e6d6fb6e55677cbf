/*
 * Fills a fixed array of UI slot rectangles with weapon, reinforcement and tower buttons for a
 * unit. ReinitEquipment clears the slot buttons and resets a shared slot cursor. It then passes
 * the same GetNextEmptySlot callback to the three controllers in turn, so weapons take the first
 * slots, reinforcements the next ones and the tower the rest.
 */
using Assets.Scripts.UI.Progress;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Weapons
{
    public class EquipmentController : UIPlayerRelatedMonoBehaviour
    {
        [SerializeField]
        private RectTransform[] slots;

        [SerializeField]
        private RectTransform smallSlot;

        [SerializeField]
        private RectTransform smallSlotHolder;

        [SerializeField]
        private RectTransform bigSlot;

        [SerializeField]
        private RectTransform switchIcon;

        [SerializeField]
        private Reinforcements.ReinforcementController reinforcementController;

        private readonly Towers.TowerController towerController = new Towers.TowerController();

        private readonly WeaponController weaponController = new WeaponController();

        /// <summary>
        /// Index of the last slot handed out. -1 means none has been given yet, so the first
        /// GetNextEmptySlot call returns slots[0].
        /// </summary>
        private int currentSlotIndex = -1;

        public WeaponController WeaponController
        {
            get { return weaponController; }
        }

        [UsedImplicitly]
        private new void Awake()
        {
        }

        public void ReinitEquipment(IGameObject unitObject)
        {
            Core.Client.Game.UI.SlotsElementsManager.ClearButtons();
            currentSlotIndex = -1;
            weaponController.CreateAndInitializeWeaponButtons(GetNextEmptySlot, unitObject);
            reinforcementController.CreateAndInitializeReinforcmentButtons(GetNextEmptySlot, unitObject);
            towerController.CreateAndInitializeTower(GetNextEmptySlot, unitObject);
        }

        private RectTransform GetNextEmptySlot()
        {
            // Requesting more slots than the array holds throws IndexOutOfRangeException from the
            // array access below.
            currentSlotIndex++;
            return slots[currentSlotIndex];
        }

        protected override void OnDestroyLocalPlayer()
        {
        }
    }
}
