/*
 * Gives tutorial actions one shared handle on the scene's equipment, ability and tower-building UI
 * controllers through the static Instance set in Awake. Reinforcement actions write
 * defaultReinforcement and then call InitAll, which force-starts the tower-building manager.
 * DisableHud deactivates the GameObjects of all three controllers together.
 */
namespace Tutorial.UGUI {
	using System.Collections.Generic;
	using Assets.Scripts.UI.Abilities;
	using Assets.Scripts.UI.Towers;
	using Assets.Scripts.UI.Weapons;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public class UGUIEquipHandler : MonoBehaviour {
		/// <summary>
		/// Set in Awake, so it stays null until this component has woken, and a later instance
		/// replaces an earlier one.
		/// </summary>
		public static UGUIEquipHandler Instance;

		[SerializeField]
		private EquipmentController equipmentController;
        
        [SerializeField]
        private UIAbilityController abilityController;

		public EquipmentController EquipmentController { get { return this.equipmentController; } }
        public UIAbilityController UIAbilityController { get { return this.abilityController; } }
        
        /// <summary>
        /// Tutorial actions replace the whole array, either with an empty array or with a
        /// configured list, before calling InitAll.
        /// </summary>
        public string[] defaultReinforcement;

        [SerializeField]
        private UITowerBuildingManager uiTowerBuildingManager;

        [HideInInspector]
        public List<Tower.Type> selectedTowers = new List<Tower.Type>();

        void Awake()
		{
			Instance = this;
		}

        public void SetSwitchLineState(bool state) 
        {
            Debug.LogError("REMOVED");
        }

        public void UpdateTutorialAbilities(string[] abilityes)
        {
        }

        void Destroy()
        {
        }

        public static void KillAllReinforcementsOfLocalPlayer()
        {
            Debug.LogError("REMOVED");
        }

        public void InitAll()
        {
            uiTowerBuildingManager.ForceStart();
        }

        /// <summary>
        /// Deactivates the controllers' GameObjects rather than disabling the components, so their
        /// children are hidden as well.
        /// </summary>
        public void DisableHud()
        {
            equipmentController.gameObject.SetActive(false);
            abilityController.gameObject.SetActive(false);
            this.uiTowerBuildingManager.gameObject.SetActive(false);
        }
    }
}
