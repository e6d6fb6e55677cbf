/*
 * Holds the button slot, the content to reveal and the two texts of one new-level entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UINewLevelLabel : MonoBehaviour
  {
    public GameObject ButtonPosition;

    public GameObject ContentPosition;
    public Text TitleText;
    public Text NameText;
  }
}
