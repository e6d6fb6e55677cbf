using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Loadout screen's item selectors (weapons, abilities, towers, reinforcements): tells which
    /// kind an id is, finds its button and scrolls the screen to the ability or common slots.
    /// </summary>
    public class SelectEquipment : MonoBehaviour
    {
        public static SelectEquipment instance;

        public EquipmentSelector weaponsSelector;

        [SerializeField]
        private EquipmentSelector abilitiesSelector;

        [SerializeField]
        private EquipmentSelector towersSelector;

        [SerializeField]
        private EquipmentSelector reinforcementsSelector;

        [SerializeField]
        private bool equipmentMode = true;

        [SerializeField]
        private GameObject pickYourWeaponsHintObject;

        public bool EquipmentMode
        {
            get { return equipmentMode; }
            set { equipmentMode = value; }
        }

        /// <summary>
        /// The "pick your weapons" hint over the weapon slots.
        /// </summary>
        public GameObject PickYourWeaponsHintObject => pickYourWeaponsHintObject;

        private EquipmentSelector[] Selectors => new[] { weaponsSelector, abilitiesSelector, towersSelector, reinforcementsSelector };

        private EquipmentAnimator Animator => GetComponentInParent<EquipmentAnimator>();

        private void Awake()
        {
            instance = this;

            // An item accepted in a selector's grid goes into a free slot of its kind. Subscribed once
            // here, as Init runs again on each fill.
            foreach (var selector in Selectors)
            {
                selector.OnAcceptSelection += OnAcceptSelection;
            }
        }

        private void OnAcceptSelection(string id)
        {
            EquipmentSlotsController.instance.AddToSlot(id, true);
        }

        public void Init()
        {
            weaponsSelector.Init(GameButtonPrefabs.WeaponButtons);
            abilitiesSelector.Init(GameButtonPrefabs.CommonAbilities);
            towersSelector.Init(GameButtonPrefabs.TowerButtons);
            reinforcementsSelector.Init(GameButtonPrefabs.ReinforcementButtons);
        }

        public bool IsWeapon(string id) => weaponsSelector.IsSelectorId(id);

        public bool IsAbility(string id) => abilitiesSelector.IsSelectorId(id);

        public bool IsTower(string id) => towersSelector.IsSelectorId(id);

        public bool IsReinforcement(string id) => reinforcementsSelector.IsSelectorId(id);

        /// <summary>
        /// Common slots take weapons, towers and reinforcements.
        /// </summary>
        public bool IsCommon(string id) => IsWeapon(id) || IsTower(id) || IsReinforcement(id);

        public bool IsUniqueWeapon(string id) => IsWeapon(id) && weaponsSelector.IsUniqueItem(id);

        public GameObject GetSelectorButton(string id)
        {
            foreach (var selector in Selectors)
            {
                var button = selector.GetButton(id);
                if (button != null)
                {
                    return button;
                }
            }
            return null;
        }

        public void SelectItemWithId(string id)
        {
            foreach (var selector in Selectors)
            {
                if (selector.IsSelectorId(id))
                {
                    selector.ForceSelectButtonId(id);
                    return;
                }
            }
        }

        public void ScrollToAbility()
        {
            Animator.ScrollToAbility();
        }

        public void ScrollToCommon()
        {
            Animator.ScrollToCommon();
        }

        public void ResetScaleAnchors()
        {
            Animator.ResetScaleAnchors();
        }

        /// <summary>
        /// Opens the common slots with the first weapon selected, as the weapon hints start there.
        /// </summary>
        public void ScrollToCommonWithWeaponHints()
        {
            ScrollToCommon();
            weaponsSelector.SelectFirst();
        }

        public void UpdateUpgradableState(string id)
        {
            var button = GetSelectorButton(id);
            if (button != null)
            {
                button.GetComponent<UIHandler>()?.UpdateUpgradableItem();
            }
        }

        public void UpdateButtonsStateByUpgrades()
        {
            foreach (var selector in Selectors)
            {
                selector.UpdateState();
            }
        }

        public void UpdateCurrentUpgradeNowPrice(string newValue, bool available)
        {
            foreach (var selector in Selectors)
            {
                selector.UpdateUpgradeNowPrice(newValue, available);
            }
        }
    }
}
