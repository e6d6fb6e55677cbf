/*
 * Drives the chest purchase panel. When the premium chest limit is active, it swaps the default
 * background for the premium one. It moves the buy panel to the matching anchor, fills the three
 * all-in chest price labels and decides whether the arrow over the free chest button shows. A buy
 * click passes the pressed button's chest type to the match panel's chest handler, after raising
 * the first-chest tutorial step. A flag set by ForceCloseFreeButton keeps the arrow hidden on
 * later refreshes until the logout event clears it.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;

public class ChestsPreviewPanelUIHandler : MonoBehaviour
{
    [SerializeField]
    protected MatchPanelChestsUIHandler matchPanelChestsUIHandler;

    [SerializeField]
    protected GameObject defaultPanelBack;

    [SerializeField]
    protected GameObject premiumPanelBack;

    [SerializeField]
    protected GameObject buyChestsPanel;
    [SerializeField]
    protected GameObject buyChestsPanelDefaultAnchor;
    [SerializeField]
    protected GameObject buyChestsPanelPremiumAnchor;

    [SerializeField]
    protected Text allInCommonChestBtnPriceLabel;
    [SerializeField]
    protected Text allInRareChestBtnPriceLabel;
    [SerializeField]
    protected Text allInEpicChestBtnPriceLabel;
    
    [SerializeField] private GameObject freeButtonArrow;
    
    public void UpdateChestButtons()
    {
        // Both backgrounds are toggled from one flag, so exactly one is visible, and the buy panel
        // takes the matching anchor's local position.
        bool replaceFreeChest = PlayFabChestsCtrl.IsPremiumChestLimitActive();
        defaultPanelBack.SetActive(!replaceFreeChest);
        premiumPanelBack.SetActive(replaceFreeChest);
        buyChestsPanel.transform.localPosition = replaceFreeChest ? buyChestsPanelPremiumAnchor.transform.localPosition : buyChestsPanelDefaultAnchor.transform.localPosition;

        allInCommonChestBtnPriceLabel.text = PlayFabChestsCtrl.PurchaseCostOfChestWithType(ChestType.Chest_All_In_Common).ToString();
        allInRareChestBtnPriceLabel.text = PlayFabChestsCtrl.PurchaseCostOfChestWithType(ChestType.Chest_All_In_Rare).ToString();
        allInEpicChestBtnPriceLabel.text = PlayFabChestsCtrl.PurchaseCostOfChestWithType(ChestType.Chest_All_In_Epic).ToString();

        // Once forced closed, the arrow stays hidden whatever the server data says.
        if (forbidOpenFreeChest)
        {
            freeButtonArrow.SetActive(false);
        }
        else
        {
            var rd = PlayFabUserInfoCtrl.userReadOnlyData;
            // The arrow shows only when read-only user data has a ConditionsKingdom JSON object
            // with no key equal to the common all-in chest type's name; missing data hides it.
            if (rd != null && rd.ContainsKey("ConditionsKingdom"))
            {
                var conditions = JsonWrapper.DeserializeObject<JsonObject>(rd["ConditionsKingdom"].Value);
                freeButtonArrow.SetActive(!conditions.ContainsKey(ChestType.Chest_All_In_Common.ToString()));
            }
            else
            {
                freeButtonArrow.SetActive(false);
            }
        }
    }

    public void OnBuyButton(UI.UGUI.ChestUIBtnType btnObject)
    {
        // With no chest type component the error is logged and neither the tutorial step nor the
        // purchase happens.
        if (btnObject == null)
        {
            Core.Debug.LogErrorUI("Кнопочка сундука без ChestUIBtnType!");
            return;
        }
        // This step is raised for any chest type pressed, not only the free chest.
        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ConfirmBuyFreeChestButton);

        matchPanelChestsUIHandler.BuyChestWithTypeImplementation(btnObject.ChestType);
    }

    /// <summary>
    /// Set by ForceCloseFreeButton and reset only in OnLogOut, so it survives every
    /// UpdateChestButtons call in between.
    /// </summary>
    bool forbidOpenFreeChest = false;
    public void ForceCloseFreeButton()
    {
        forbidOpenFreeChest = true;
        freeButtonArrow.SetActive(false);
    }

    private void Awake()
    {
        PlayFabLoginCtrl.onLogOut += OnLogOut;
    }

    private void OnDestroy()
    {
        PlayFabLoginCtrl.onLogOut -= OnLogOut;
    }

    private void OnLogOut()
    {
        forbidOpenFreeChest = false;
    }
}
