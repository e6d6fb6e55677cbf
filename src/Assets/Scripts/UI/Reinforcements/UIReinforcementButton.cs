/*
 * Button for buying one reinforcement type. Initialize loads the unit's config and shows its
 * price, taking the upgraded price when it can be read and falling back to the base buy price.
 * Every frame Update counts the current user's live objects built from that config and passes the
 * count to the spawn indicators. For attack reinforcements, ReinforcementController wires the slot
 * to toggle the route panel and passes the id on to the route buttons.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using Assets.Scripts.UI.Abilities;
    using Assets.Scripts.UI.Common;
    using Core;
    using static Core.SharedSingletons;
    using Core.Shared.GameLogic;
    using Core.Shared.GameLogic.Aspects;
    using Core.Shared.GameLogic.Aspects.Configs;
    using Core.Shared.GameLogic.Configs;
    using Core.Shared.GameLogic.GameObjects;
    using Core.Upgrades;
    using SolleTia.BackEnd;
    using SolleTia.CharacterUpgrades;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIReinforcementButton : UIUnlockableButton
    {
        [SerializeField]
        private Text cost;
        [SerializeField]
        protected SpawnIndicatorsController spawnIndicatorController;
        [SerializeField]
        private UIReinforcementRouteController routeController;
        
        /// <summary>
        /// The id passed to Initialize, which is the id used to look up the config and the upgrade.
        /// </summary>
        private string  ReinforcementId { get; set; }

        private GameObjectConfig buyableObjectConfig;
        private int lastReinforcementsCount;

        /// <summary>
        /// Invokes when button state has been changed
        /// </summary>
        protected override void OnInteractableStateChanged(bool isInteractable)
        {
            // The cost label is shown only while the button can be pressed.
            base.OnInteractableStateChanged(isInteractable);
            cost.enabled = isInteractable;
        }

        public override void Initialize(string id)
        {
            base.Initialize(id);
            ReinforcementId = id;

            IsInteractable = true;
            buyableObjectConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(id);

            SellObjectAspectConfig sellConfig = buyableObjectConfig.TryGetAspectConfig<SellObjectAspectConfig>();

            try
            {
                // Any exception in the upgrade lookup or calculation lands in the catch below.
                CharacteristicsValue unitUpgradeItem = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(id);

                float upgradeValue = UpgradesHandler.GetFloatUpgradeValue(unitUpgradeItem.GetCurrentLevel(), id, string.Format("{0}_upgrade", id), typeof(ISellableAspect), 1, 0);
                // The cast truncates, so an upgraded price of 149.9 shows as 149.
                cost.text = ((int)upgradeValue).ToString();
            }
            catch
            {
                Core.Debug.LogError($"Error while trying get upgrade for reinforcement with id = {id}");
                // Falls back to the base buy price from the sell aspect config.
                cost.text = sellConfig.BuyPrice.BaseValue.ToString();
            }

            spawnIndicatorController.Show();
        }

        public override void ShowAsPreview()
        {
            cost.gameObject.SetActive(false);
            routeController.Hide();
            spawnIndicatorController.Hide();           
        }

        public void ChangeRouteStatus()
        {
            routeController.ChangeStatus();
        }

        public void SetSpawnReinforcementButtons(string reinId)
        {
            foreach (var item in routeController.ReinforcementsButtons)
            {
                item.SetReinforcement(reinId);
            }
        }

        protected bool IsAvailable()
        {
            return false;
        }

        /// <summary>
        /// Runs every frame while the component is enabled; DisableElements turns it off. An object
        /// counts when its owner has the config loaded in Initialize and belongs to the current
        /// user's id.
        /// </summary>
        private void Update()
        {
            short currentId = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId;
            int count = 0;
            foreach (var sellable in Core.Client.Game.Data.ModeData.ObjectsContainer.ListOf<ISellableAspect>())
            { 
                if (sellable.Owner.GameObjectConfig == buyableObjectConfig && sellable.Owner.UserId == currentId)
                {
                        count++;
                }
            }

            // The indicators are recolored only when the count changes. Because
            // lastReinforcementsCount starts at 0, a count of 0 leaves them in their existing
            // colors.
            if (count != lastReinforcementsCount)
            {
                lastReinforcementsCount = count;
                spawnIndicatorController.EnableSpawnedIndicators(lastReinforcementsCount);
            }
        }

        public void DisableElements()
        {
            cost.enabled = false;
            spawnIndicatorController.Hide();
            this.enabled = false;
        }
    }
}
