/*
 * In-battle options panel, hidden at start. Show opens it and turns the battle HUD canvas off,
 * Hide closes it and turns the HUD back on, and the leave button opens the exit confirmation
 * panel.
 */
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;

namespace Assets.Scripts.UI.Options
{
    public class UIBattleSettingsPanel : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private UIGameExitPanel gameExitPanel;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button leaveButton;
        [SerializeField] private Text surrendCooldown;
        [SerializeField] private Text surrendNameLabel;

        

        private void Start()
        {
            surrendCooldown.enabled = false;
            content.SetActive(false);
            closeButton.onClick.AddListener(Hide);
            leaveButton.onClick.AddListener(ExitGame);
        }

        private void Update()
        {
            int totalSurendCooldown = 0;

            var additionalCD = 0;
            totalSurendCooldown = additionalCD > 0 ? additionalCD : totalSurendCooldown > 0 ? totalSurendCooldown : 0;


            // The cooldown text is shown only for a positive value, and the surrender name label
            // takes its place whenever the cooldown is hidden.
            surrendCooldown.enabled = totalSurendCooldown > 0;
            surrendCooldown.text = totalSurendCooldown > 0 ? totalSurendCooldown.ToString() : string.Empty;
            surrendNameLabel.enabled = !surrendCooldown.enabled;
        }

        [SerializeField]
        public void Show()
        {
            content.SetActive(true);
            // The leave button is hidden while any tutorial state is active, so the exit panel
            // cannot be opened from here then.
            leaveButton.gameObject.SetActive(!GameState.AnyTutorialState());
            UIBattleManager.Instance.DisableCanvasHud();
        }

        [SerializeField]
        public void Hide()
        {
            content.SetActive(false);
            UIBattleManager.Instance.EnableCanvasHud();
        }

        private void ExitGame()
        {
            gameExitPanel.Show();
        }

        private void Surrended()
        {
            Core.Debug.LogError("REMOVEDDD");
        }
    }
}
