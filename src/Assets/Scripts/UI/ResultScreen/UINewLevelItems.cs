/*
 * Builds and animates the panel that lists what a player gets for reaching a new level. Initialize
 * picks the level from a static queue of granted levels and asks the button factory for that
 * level's unlocks. It adds a character card and one chip per granted item, wraps each in a label
 * prefab under buttonsParent, and removes the level from the queue. After StartShowIcons, Update
 * reveals one label per nextIconShowTime of unscaled time. Animator triggers start and stop the
 * panel animation, and the OK press is forwarded to the road map controller.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Abilities;
using PlayFab.Json;
using UI.UGUI;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Weapons;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UINewLevelItems : MonoBehaviour
  {
    /// <summary>
    /// Spacing used for up to five buttons; more buttons use the tight value.
    /// </summary>
    private const float LAYOUT_SPACING_NORMAL = 200.0f;
    private const float LAYOUT_SPACING_TIGHT = 150.0f;

    private UIButtonFactory buttonFactory;

    [SerializeField]
    private string startAnimatorTrigger;

    [SerializeField]
    private string stopAnimatorTrigger;

    [SerializeField]
    private RectTransform buttonsParent;

    [SerializeField]
    private UIUnlockableButton newPlayerPrefab;

    [SerializeField]
    private UIUnlockableButton levelupChipPrefab;

    [SerializeField]
    private GameObject buttonTextPrefab;

    /// <summary>
    /// Buttons in reveal order; buttons holds their label wrappers at the same indices.
    /// </summary>
    private List<UIUnlockableButton> unlockableButtons = new List<UIUnlockableButton>();

    private List<UINewLevelLabel> buttons = new List<UINewLevelLabel>();

    [SerializeField]
    private Text newLevelText;

    // Animation
    [SerializeField]
    private float startDelayShowIcons;

    [SerializeField]
    private float nextIconShowTime = 1.0f;

    [SerializeField]
    private float delayShowIcons;

    [SerializeField]
    private float startDelayTime = 1.0f;

    /// <summary>
    /// Reveal clock. StartShowIcons sets it startDelayTime ahead, and it is reset after each
    /// reveal.
    /// </summary>
    private float startTime = 1.0f;

    private FinishBoardRoadMapController roadMapController;
    private bool showIcons;
    private int currentButtonIndex;
    private Animator animator;

    /// <summary>
    /// Static, so the queue of levels outlives panel instances. Initialize refills it from
    /// SessionFinisher only when it is null or empty, and ClearUsedLevels forces that refill.
    /// </summary>
    private static List<int> usedLevels;

    public static void ClearUsedLevels()
    {
      usedLevels = null;
    }

    public void Initialize(int currentLevel, FinishBoardRoadMapController roadMapController, bool adsBonus = false)
    {
      ClearButtons();

      if (usedLevels == null || usedLevels.Count == 0)
        usedLevels = Core.Client.Game.Data.ModeData.SessionFinisher.GetGrantedLevels();

      if (!adsBonus)
      {
        // Without the ads bonus, the first queued level wins. FirstOrDefault gives 0 for an empty
        // list, and 0 falls back to currentLevel + 1. For example, a queue of [5, 6] shows level
        // 5, while an empty queue with currentLevel 3 shows 4.
        int level = usedLevels.FirstOrDefault<int>();
        currentLevel = level != 0 ? level : (currentLevel + 1);
      }

      this.roadMapController = roadMapController;
      animator = GetComponent<Animator>();
      buttonFactory = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory;
      unlockableButtons = buttonFactory.GetUnlockedButtons(currentLevel, true);
      showIcons = false;
      currentButtonIndex = 0;

      if (CanAddNewPlayerPrefab(currentLevel))
      {
        var playerPrefab = UIUnlockableButton.Instantiate(newPlayerPrefab);
        var descriptionUnit = playerPrefab.GetComponent<DescriptionUnit>();

        playerPrefab.UnlockButtonInformation = new UnlockButtonInformation
        {
          Title = "finish_board_new_character_level_title",
          Name = string.Empty,
          Text = string.Empty
        };

        unlockableButtons.Add(playerPrefab);
      }

      // With the ads bonus, the level's granted items are replaced by the additional granted
      // items.
      var equipment = Core.Client.Game.Data.ModeData.SessionFinisher.GetGrantedItems(currentLevel);
      if (adsBonus)
      {
        equipment = Core.Client.Game.Data.ModeData.SessionFinisher.GetAdditionalGrantedItems();        
      }
      if (equipment != null && equipment.Length > 0)
      {
        foreach (var itemId in equipment)
        {
          UIUnlockableButton siButton = UIUnlockableButton.Instantiate(levelupChipPrefab);
          siButton.Initialize(itemId);
          siButton.UnlockButtonInformation.Title = itemId;
          unlockableButtons.Add(siButton);
        }
      }

      // For example, six buttons use 150 spacing and five use 200.
      buttonsParent.GetComponent<HorizontalLayoutGroup>().spacing = unlockableButtons.Count <= 5
        ? LAYOUT_SPACING_NORMAL
        : LAYOUT_SPACING_TIGHT;

      for (int i = 0; i < unlockableButtons.Count; i++)
      {
        var buttonText = GameObject.Instantiate(buttonTextPrefab);
        var newItemText = buttonText.GetComponent<UINewLevelLabel>();
        // The title is the catalog-based description of the button's Title, which for item chips
        // was set to the item id.
        newItemText.TitleText.text = GetDescription(unlockableButtons[i].UnlockButtonInformation.Title);
        newItemText.NameText.text = Localization.Get(unlockableButtons[i].UnlockButtonInformation.Name, true);

        unlockableButtons[i].gameObject.transform.SetParent(newItemText.ButtonPosition.transform, false);
        buttonText.transform.SetParent(buttonsParent, false);
        unlockableButtons[i].UnlockLevel = currentLevel;
        unlockableButtons[i].ShowAsPreview();

        // Content starts hidden here, and Update switches it on one entry at a time.
        newItemText.ContentPosition.SetActive(false);
        buttons.Add(newItemText);
      }
      // The displayed number is one above the level used for the lookups.
      newLevelText.text = (currentLevel + 1).ToString();

      // List.Remove drops only the first matching entry, so the next Initialize picks the
      // following granted level.
      if (usedLevels == null)
        return;
      else
        usedLevels.Remove(currentLevel);
    }

    /// <summary>
    /// Looks the id up in the "chests" catalog. If its custom data JSON has an info object with
    /// both cardTitle and descShot, it returns the two localized and joined by a space; otherwise
    /// it returns the localized id.
    /// </summary>
    private string GetDescription(string itemId)
    {
      var itemInfo = PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId);
      var info = itemInfo?.CustomData;
      if (info != null)
      {
        var data = JsonWrapper.DeserializeObject<JsonObject>(info);
        if (data != null && data.ContainsKey("info"))
        {
          var upgData = data["info"] as JsonObject;
          if (upgData.ContainsKey("cardTitle") && upgData.ContainsKey("descShot"))
          {
            return Localization.Get(upgData["cardTitle"] as string, true) + " " + Localization.Get(upgData["descShot"] as string, true);
          }
        }
      }
      return Localization.Get(itemId, true);
    }

    /// <summary>
    /// Detaches each label from its parent and calls Destroy on it, then empties both lists so
    /// Initialize starts fresh.
    /// </summary>
    private void ClearButtons()
    {
      foreach (var button in buttons)
      {
        button.gameObject.transform.parent = null;
        Destroy(button);
      }
      buttons.Clear();
      unlockableButtons.Clear();
    }

    /// <summary>
    /// Registers the Id of every shown button with NewItemsCtrl, flagging the ones that are weapon
    /// buttons.
    /// </summary>
    public void MarkNewItemsAsOpened()
    {
      foreach (var unlockableButton in unlockableButtons)
      {
        var isWeapon = unlockableButton is UIWeaponButton;
        NewItemsCtrl.AddNewItem(unlockableButton.Id, isWeapon);
      }
    }

    public void StartAnimation()
    {
      animator.SetTrigger(startAnimatorTrigger);
    }

    public void StopAnimation()
    {
      animator.SetTrigger(stopAnimatorTrigger);
    }

    public void DisablePanel()
    {
      this.gameObject.SetActive(false);
    }

    public void StartShowIcons()
    {
      showIcons = true;
      startTime = Time.unscaledTime + startDelayTime;
    }

    public void NewLevelOkButtonPress()
    {
      roadMapController.OnPressOkNewLevelItemsController();
    }

    void Update()
    {
      // Nothing happens before StartShowIcons or when there is nothing to reveal.
      if (!showIcons || buttons.Count == 0) { return; }

      // Each reveal waits until more than nextIconShowTime has passed since startTime. The first
      // one therefore comes startDelayTime plus nextIconShowTime after StartShowIcons.
      if (Time.unscaledTime - startTime <= nextIconShowTime) { return; }

      if (currentButtonIndex < buttons.Count)
      {
        buttons[currentButtonIndex].gameObject.SetActive(true);
        buttons[currentButtonIndex].ContentPosition.SetActive(true);
        currentButtonIndex++;
        startTime = Time.unscaledTime;
      }
      // Stops once the index reaches the number of unlockable buttons; after Initialize both lists
      // hold the same count.
      if (currentButtonIndex >= unlockableButtons.Count)
      {
        showIcons = false;
      }
    }

    // Check if character unlock on current level
    private bool CanAddNewPlayerPrefab(int currentLevel)
    {
      // Returns true if any character's unlock level equals the given level.
      var unlockCharactersLevels = PlayFabCharacterCtrl.CharactersUnlockLevels();
      foreach (int characterLevel in unlockCharactersLevels)
      {
        if (characterLevel == currentLevel)
        {
          return true;
        }
      }
      return false;
    }
  }
}
