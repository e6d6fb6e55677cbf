/*
 * Level-up panel for the chips roadmap. Activate removes the previous entries, fetches the items
 * granted at session end (falling back to the additional granted items when there are none), and
 * builds a button for each. It wraps each button in a label entry under chipHolder, then sets the
 * level text and plays the show animation. Hide resumes the roadmap controller's bar animation and
 * closes the panel.
 */
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class FinishBoardNewChipMessage : MonoBehaviour
{
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private FinishBoardChipsRoadmapController finishBoardChipsRoadmapController;
    [SerializeField]
    private Animator selfAnimator;

    [SerializeField]
    private UIUnlockableButton levelupChipPrefab;
    [SerializeField]
    private GameObject itemTextPrefab;
    [SerializeField]
    private GameObject chipHolder;

    private List<UIUnlockableButton> unlockableButtons = new List<UIUnlockableButton>();
    
    public void Activate(int level)
    {
        // Destroy takes effect at the end of the frame, so the children can be removed while the
        // loop iterates over them.
        foreach (Transform oldItem in chipHolder.transform)
        {
            Destroy(oldItem.gameObject);
        }
        unlockableButtons.Clear();

        var grantedItems = Core.Client.Game.Data.ModeData.SessionFinisher.GetGrantedItems();
        if (grantedItems == null || grantedItems.Length <= 0)
        {
            grantedItems = Core.Client.Game.Data.ModeData.SessionFinisher.GetAdditionalGrantedItems();
        }
        if (grantedItems != null && grantedItems.Length > 0)
        {
            foreach (var newChipId in grantedItems)
            {
                var newChip = Instantiate<UIUnlockableButton>(levelupChipPrefab);
                newChip.Initialize(newChipId);
                newChip.ShowBackground(true);

                // The button's title is replaced with the catalog description before the labels
                // below read it.
                newChip.UnlockButtonInformation.Title = GetDescription(newChipId);
                newChip.transform.localScale = new Vector3(1,1,1);
                unlockableButtons.Add(newChip);
            }
        }

        // The list and the holder's labels are cleared at the start of each Activate, so only the
        // buttons created above are labelled here.
        foreach (var lowLevelChip in unlockableButtons)
        {
            var newItem = Instantiate<GameObject>(itemTextPrefab);
            var newItemView = newItem.GetComponent<UINewLevelLabel>();
            newItemView.TitleText.text = GetDescription(lowLevelChip.UnlockButtonInformation.Title);
            newItemView.NameText.text = Localization.Get(lowLevelChip.UnlockButtonInformation.Name);
            
            // Passing false keeps the button's local position and scale relative to its new
            // parent.
            lowLevelChip.gameObject.transform.SetParent(newItemView.ButtonPosition.transform, false);              

            newItem.transform.SetParent(chipHolder.transform, false);
            // Entries whose content has no Animator are left without the show animation.
            Animator anim = newItemView.ContentPosition.GetComponent<Animator>();
            if (anim == null)
            {
                continue;
            }
            anim.Play("NewItemContent-Show");
        }

        levelText.text = level.ToString();
        gameObject.SetActive(true);
        selfAnimator.Play("NewChipLevel_Show", -1, 0);          
    }

    /// <summary>
    /// Reads the item's "chests" catalog entry. When its custom data holds an "info" object with
    /// both "cardTitle" and "descShot", it returns the two localized values joined by a space. In
    /// every other case it returns the localized item id.
    /// </summary>
    private string GetDescription(string itemId)
    {
        var catalog = PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId);
        if (catalog?.CustomData != null)
        {
            var customData = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(catalog.CustomData);
            if (customData != null && customData.ContainsKey("info"))
            {
                var info = customData["info"] as PlayFab.Json.JsonObject;
                if (info.ContainsKey("cardTitle") && info.ContainsKey("descShot"))
                {
                    return $"{Localization.Get(info["cardTitle"] as string)} {Localization.Get(info["descShot"] as string)}";
                }
            }
        }

        return Localization.Get(itemId);
    }

    public void Hide()
    {
        // The roadmap controller resumes before this panel is deactivated.
        finishBoardChipsRoadmapController.Continue();
        gameObject.SetActive(false);
        unlockableButtons.Clear();
    }
}
