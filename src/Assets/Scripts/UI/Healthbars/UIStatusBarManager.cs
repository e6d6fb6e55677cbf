/*
 * Creates and hands out pooled status bars for players, capturable points, bridges and water
 * bottles, all drawn on one canvas. Awake builds one pool per kind from a prefab, this transform
 * and an inspector count; each Add method takes an element from its pool and initializes it with
 * the target aspect and the canvas. Player bars and capture point bars are recorded in
 * dictionaries so they can be found later, and player bars go back to their pool through
 * RemoveStatusBar.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.HealthAspects;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars {
	public class UIStatusBarManager : MonoBehaviour {
		[SerializeField] private Canvas canvas;

		[SerializeField] private UIPlayerStatusBarElement playerStatusBar;
		[SerializeField] private UICapturablePointStatusBar capturablePointStatusBar;
		[SerializeField] private UICapturableBridgeStatusBar capturableBridgeStatusBar;
		[SerializeField] private UICapturableWaterBottleStatusBar capturableWaterBottleStatusBar;

		private MonoBehaviourPool<UIPlayerStatusBarElement> playerStatusBars;
		private MonoBehaviourPool<UICapturablePointStatusBar> capturablePointStatusBars;
		private MonoBehaviourPool<UICapturableBridgeStatusBar> capturableBridgesStatusBars;
		private MonoBehaviourPool<UICapturableWaterBottleStatusBar> capturableWaterBottlesStatusBars;

		[SerializeField] private int playerStatusBarsCount = 6;
		[SerializeField] private int reinforcementStatusBarsCount = 30;
		[SerializeField] private int capturablePointStatusBarsCount = 7;
		[SerializeField] private int captureBridgesStatusBarsCount = 4;
		[SerializeField] private int captureWaterBottlesStatusBarsCount = 5;

		/// <summary>
		/// Lets GetCapturablePointStatusBar find a point's bar; bridge and water bottle bars are
		/// not recorded.
		/// </summary>
		private Dictionary<ICapturableAspect, UICapturablePointStatusBar> pointsStatusBars =
									new Dictionary<ICapturableAspect, UICapturablePointStatusBar>();

		/// <summary>
		/// Maps a player's health aspect to its status bar, for cast bar calls and for release.
		/// </summary>
		private Dictionary<MonoBehaviour, MonoBehaviour> statusBarByOwner =
									new Dictionary<MonoBehaviour, MonoBehaviour>();

		public UICapturablePointStatusBar GetCapturablePointStatusBar(ICapturableAspect pointAspect) {
			// Unknown points give null.
			return pointsStatusBars.ContainsKey(pointAspect) ? pointsStatusBars[pointAspect] : null;
		}

		private void Awake() {
			playerStatusBars = new MonoBehaviourPool<UIPlayerStatusBarElement>(playerStatusBar, transform, playerStatusBarsCount);
			capturablePointStatusBars = new MonoBehaviourPool<UICapturablePointStatusBar>(capturablePointStatusBar, transform, capturablePointStatusBarsCount);
			capturableBridgesStatusBars = new MonoBehaviourPool<UICapturableBridgeStatusBar>(capturableBridgeStatusBar, transform, captureBridgesStatusBarsCount);
			capturableWaterBottlesStatusBars = new MonoBehaviourPool<UICapturableWaterBottleStatusBar>(capturableWaterBottleStatusBar, transform, captureWaterBottlesStatusBarsCount);
		}

		public void AddCapturableBridgeStatusBar(ICapturableAspect bridgeAspect) {
			UICapturableBridgeStatusBar statusBar = capturableBridgesStatusBars.Take();
			statusBar.Initialize(bridgeAspect, canvas);
		}
		
		public void AddCapturablePointStatusBar(ICapturableAspect pointAspect) {
			UICapturablePointStatusBar statusBar = capturablePointStatusBars.Take();
			statusBar.Initialize(pointAspect, canvas);
			// Dictionary.Add throws if the same point is added twice.
			pointsStatusBars.Add(pointAspect, statusBar);
		}

		public void AddCapturableWaterBottleStatusBar(IWaterBottleAspect waterBottleAspect) {
			UICapturableWaterBottleStatusBar statusBar = capturableWaterBottlesStatusBars.Take();
			statusBar.Initialize(waterBottleAspect, canvas);
		}

		public UIPlayerStatusBarElement AddPlayerStatusBar(HealthAspect healthAspect,
								HealthVisualAspectConfig healthVisualConfig) {
			// An existing bar for this aspect is released first, so the old element returns to its
			// pool and the Add below does not throw on a duplicate key.
			if (statusBarByOwner.ContainsKey(healthAspect)) {
				Debug.Log("Alarm FIXED! (error while trying get status bar!!!)");
				RemoveStatusBar(healthAspect);							
			}
			
			UIPlayerStatusBarElement statusBar = playerStatusBars.Take();
			statusBar.Initialize(healthAspect, canvas, healthVisualConfig);
			statusBarByOwner.Add(healthAspect, statusBar);

			return statusBar;
		}
		
		public void ShowPlayerCastBar(HealthAspect healthAspect, float time) {
			// Calls for aspects with no registered bar are ignored.
			if (!statusBarByOwner.ContainsKey(healthAspect)) {
				return;
			}
			
			UIPlayerStatusBarElement element = statusBarByOwner[healthAspect] as UIPlayerStatusBarElement;
			if (element != null) {
				element.ShowCastBar(time);
			}
		}

		public void HidePlayerCastBar(HealthAspect healthAspect) {
			if (!statusBarByOwner.ContainsKey(healthAspect)) {
				return;
			}
			
			UIPlayerStatusBarElement element = statusBarByOwner[healthAspect] as UIPlayerStatusBarElement;
			if (element != null) {
				element.HideCastBar();
			}
		}
		
		public void RemoveStatusBar(HealthAspect health) {
			if (!statusBarByOwner.ContainsKey(health)) {
				return;
			}
			
			MonoBehaviour statusBar = statusBarByOwner[health];
			
			if (statusBar is UIPlayerStatusBarElement) {
				playerStatusBars.Release(statusBar as UIPlayerStatusBarElement);
			} else {				
				Debug.LogError("REMOVED");
			}

			// The mapping is dropped whenever the key was found, whatever the bar's type.
			statusBarByOwner.Remove(health);
		}
	}
}
