/*
 * Holds the level reward bars assigned in the inspector as a serialized array.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace Assets.Scripts.UI.LoadingScreen {
	public class UILevelRewardBarsController : MonoBehaviour {

		[SerializeField] UILevelRewardBar[] rewardBars;
	}
}
