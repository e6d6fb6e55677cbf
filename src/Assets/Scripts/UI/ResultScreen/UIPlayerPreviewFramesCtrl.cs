/*
 * Keeps two lists of player slot handlers, slotHandlersT0 and slotHandlersT1, each paired with its
 * own prefab and container. ResetVisualInfos destroys every slot's game object and empties both
 * lists. UpdatePlayers returns early while the object is inactive in the hierarchy.
 */
using SolleTia.BackEnd;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIPlayerPreviewFramesCtrl : MonoBehaviour
  {
    public UIRankHandler rankPrefab;

    public RectTransform slotsT0;
    public RectTransform slotsT1;

    public UIPlayerSlotHandler slotPrefabT0;
    public UIPlayerSlotHandler slotPrefabT1;

    private List<UIPlayerSlotHandler> slotHandlersT0 = new List<UIPlayerSlotHandler>();
    private List<UIPlayerSlotHandler> slotHandlersT1 = new List<UIPlayerSlotHandler>();

    private void ResetVisualInfos()
    {
      // Destroy runs before Clear because clearing first would lose the references needed to
      // remove the objects.
      slotHandlersT0.ForEach(sl => { Destroy(sl.gameObject); });
      slotHandlersT0.Clear();

      slotHandlersT1.ForEach(sl => { Destroy(sl.gameObject); });
      slotHandlersT1.Clear();
    }

    public void UpdatePlayers()
    {
      Debug.LogError("REMOVEDD");
      if (!gameObject.activeInHierarchy) { return; }
      var teamZeroIndex = 0;
      var teamOneIndex = 0;
    }

    public void ShowPlayersEquipment()
    {
      Debug.LogError("REMOVEDD");
    }
  }
}
