using Core;
using Core.Shared.GameLogic.Aspects;
using Tutorial.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Towers
{
    /// <summary>
    /// Tower-building panel of the battle HUD. Rebuilds the local player's tower buttons when the
    /// player's character changes.
    /// </summary>
    public class UITowerBuildingManager : MonoBehaviour
    {
        public static UITowerBuildingManager instance;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Starts the panel anew, as the tutorial does when it gives the HUD back.
        /// </summary>
        public void ForceStart()
        {
            instance = this;
            RecreateTowersButtons();
        }

        /// <summary>
        /// Told of presses on the game field; the panel keeps nothing of them.
        /// </summary>
        public void TouchedGameLayer(bool isDown)
        {
        }

        /// <summary>
        /// Rebuilds the equipment buttons (and so the tower buttons) for the local player's unit.
        /// </summary>
        public void RecreateTowersButtons()
        {
            if (UGUIEquipHandler.Instance == null || Client.Game.Data.ModeData == null)
            {
                return;
            }

            foreach (var respawnAspect in Client.Game.Data.ModeData.ObjectsContainer.ListOf<IUnitRespawnControlAspect>())
            {
                if (respawnAspect.Owner.BelongsToUser)
                {
                    var playerObject = respawnAspect.GetDependentObject(UserUnitRespawnType.Player);
                    UGUIEquipHandler.Instance.EquipmentController.ReinitEquipment(playerObject);
                    return;
                }
            }
        }
    }
}
