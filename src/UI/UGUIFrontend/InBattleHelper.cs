/*
 * Holds references for an in-battle help prompt. Only OnRaiseSuitableTutorial has behavior: it
 * hides the helper object and moves nextHelpTime timeBetweenUpdates seconds past the current time.
 * The remaining lifecycle methods have empty bodies.
 */
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUIFrontend
{
	public class InBattleHelper : MonoBehaviour
	{
		[SerializeField] private GameObject helperObject;

		private float nextHelpTime = 0f;

		[SerializeField] private DynamicTutorialsController tutorialsController;

		[SerializeField] private Button selfButton;

		[SerializeField] private int maxHelpLevel = 5;
		[SerializeField] private float timeBetweenUpdates = 5f;

		private void Awake()
		{
		}

		private void OnUpdateReadOnlyData()
		{
		}

		private void OnDestroy()
		{
		}

		private void OnRaiseSuitableTutorial()
		{
			// With the default 5 seconds and Time.time at 100, nextHelpTime becomes 105.
			nextHelpTime = Time.time + timeBetweenUpdates;
			helperObject.SetActive(false);
		}

		void Update()
		{
		}
	}
}
