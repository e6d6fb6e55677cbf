/*
 * Holds the parts of one player's slot: rank, equipment list, name label and a team indicator.
 * ShowTeamIndicator shows or hides the indicator by enabling or disabling its image.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIPlayerSlotHandler : MonoBehaviour
  {
    [SerializeField]
    private UIRankHandler rankHandler;

    [SerializeField]
    private UIEquipment equipment;

    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Image teamIndicator;

    [SerializeField]
    private RectTransform rankPosition;

    private void ShowTeamIndicator(bool show)
    {
      teamIndicator.enabled = show;
    }

    public void UpdateName()
    {
      Debug.LogError("REMOVEDD");            
    }
  }
}
