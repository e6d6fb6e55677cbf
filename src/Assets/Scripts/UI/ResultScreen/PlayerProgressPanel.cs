/*
 * Runs the player-progress tab of the result screen. It adds one bonus element at a time to a
 * grid, counts each received bonus's experience and details into two text fields, then passes the
 * total experience to the road map. The grid's add-finished callback and each element's
 * counter-end callback both pick the next bonus, so elements are laid out in bonus-list order and
 * bonusHandlers.Count doubles as the index of the bonus being configured. Update animates both
 * numbers between the correcting and current fields. The presentation finishes after the road map
 * update when there is no level-up, and also whenever a road map reports its own finish, which
 * additionally unlocks presses on available bonuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Shared.GameLogic.SessionFinisher;
using SolleTia.BackEnd;
using UI.ResultScreen;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class PlayerProgressPanel : MonoBehaviour, IFinishBoardTabPanel
	{
		[SerializeField]
		[Header("Progress line")]
		protected FinishBoardRoadMapController roadMapController;
		[SerializeField]
		protected float roadMapLevelAnimationTime = 3.0f;
		[SerializeField]
		protected FinishBoardChipsRoadmapController chipsRoadMapController;

		[SerializeField]
		[Header("Bonus handlers UI settings")]
		protected float availableBonusHandlerVerticalOffset = 50.0f;
		[SerializeField]
		protected int bonusHandlersSpacing = 10;
		[SerializeField]
		protected int bonusHandlerWidth = 225;

		[SerializeField]
		[Header("Internal UI elements")]
		protected ProgressBonusGrid progressBonusGrid;
		[SerializeField]
		protected GameObject availableBonusHandlerPrefab;
		[SerializeField]
		protected GameObject progressBonusHandlerPrefab;
		[SerializeField]
		protected GameObject bonusHandlersPosition;
		[SerializeField]
		protected Text experienceBonusText;
		[SerializeField]
		protected Text detailsBonusText;

		[SerializeField]
		protected Color countInProgressColor;
		[SerializeField]
		protected Color experienceDefaultColor;
		[SerializeField]
		protected Color detailsDefaultColor;

		/// <summary>
		/// Set on the first OnEnable, so later enables, such as returning to this tab, restore the
		/// road map instead of rebuilding the bonuses.
		/// </summary>
		protected bool initialized;
		protected bool presentationFinished;
		/// <summary>
		/// Set as soon as the rewarded ad is requested, so a second press on the ad bonus never
		/// requests another ad, whatever the first ad's outcome.
		/// </summary>
		protected bool adsUsed;

		protected List<ProgressBonusUIHandler> bonusHandlers = new List<ProgressBonusUIHandler>();

		/// <summary>
		/// Running totals of the bonus amounts counted so far; Update animates the texts toward
		/// them.
		/// </summary>
		protected int currentExpValue;
		protected int currentDetailsValue;
		/// <summary>
		/// Start points of the current count: the experience one is a fraction of the total
		/// experience, the details one an absolute count.
		/// </summary>
		protected float expCorrectingDelta;
		protected float detailsCorrectingDelta;

		protected bool counterEnabled;
		protected float animationProgressTime;
		/// <summary>
		/// Length in seconds of the current count, replaced by each handler's duration or by 2 for
		/// the ad bonus.
		/// </summary>
		protected float counterAnimationDurationTime = 1.0f;
		/// <summary>
		/// False until a road map reports its progress finished, so bonus presses are ignored while
		/// the progress is still animating.
		/// </summary>
		private bool canClickOnBonuses;
		protected OnTabPanelPresentationFinished onPresentationFinishedCallback;

		public FinishBoardRoadMapController ProgressLine
		{
			get { return roadMapController; }
		}

		public Action<GameObject> OnPanelShow { get; set; }

		// Unity Methods

		private void Awake()
		{
			this.initialized = false;
			// Both road maps report to the same handler, so whichever reports first unlocks bonus
			// presses and finishes the presentation.
			this.roadMapController.onExpProgressFinishedDelegate = OnExpProgressFinishedDelegate;
			this.chipsRoadMapController.OnPresentationFinished = OnExpProgressFinishedDelegate;
			this.progressBonusGrid.elementAddDidStart = OnAddElementDidStart;
			this.progressBonusGrid.elementAddDidEnd = OnAddElementDidEnd;
		}

		void OnEnable()
		{
			if (!this.initialized)
			{
				this.presentationFinished = false;
				this.initialized = true;

				currentExpValue = 0;
				currentDetailsValue = 0;
				expCorrectingDelta = 0;
				detailsCorrectingDelta = 0;
				counterEnabled = false;
				animationProgressTime = 0.0f;

				this.experienceBonusText.text = currentExpValue.ToString();
				this.detailsBonusText.text = currentDetailsValue.ToString();
				ConfigureColors(false);

				// Starts the chain that adds the bonus elements one by one; with no bonuses and no
				// level-up it finishes the presentation at once.
				this.CreateBonusHandlers();

				this.roadMapController.InitializeProgressBar();
				this.roadMapController.ScrollToCurrentPlayerLevel();
			}
			else
			{
				// Later enables keep the counted bonuses and only bring the road map back to its
				// saved state.
				this.roadMapController.RestoreProgressState();
			}

			if (OnPanelShow != null)
			{
				OnPanelShow.Invoke(this.gameObject);
			}
		}

		private void Update()
		{
			if (counterEnabled)
			{
				// Fraction of the count elapsed; with a 1 second duration and 0.5 seconds gone, a
				// count from 100 to 300 experience shows 200.
				float deltaTime = Mathf.Clamp01(animationProgressTime / counterAnimationDurationTime);
				// Turns the stored fraction back into the experience that was shown when this
				// count started.
				float expShown = expCorrectingDelta * FinishGameInfoContainer.TotalExperience;
				string expValueString = Mathf.RoundToInt(Mathf.Lerp(expShown, currentExpValue, deltaTime)).ToString();
				// The text is written only when the rounded number changes.
				if (experienceBonusText.text != expValueString)
				{
					experienceBonusText.text = expValueString;
				}

				string detailsValueString = Mathf.RoundToInt(Mathf.Lerp(detailsCorrectingDelta, currentDetailsValue, deltaTime)).ToString();
				if (detailsBonusText.text != detailsValueString)
				{
					detailsBonusText.text = detailsValueString;
				}

				// The count ends on the first frame the fraction reaches 1, after that frame has
				// already written the target values.
				if (deltaTime >= 1.0f)
				{
					ConfigureColors(false);
					counterEnabled = false;
				}

				// Unscaled time keeps the count running when the game's time scale is 0.
				animationProgressTime += Time.unscaledDeltaTime;
			}
		}

		private void OnAddElementDidStart(GameObject addedElement)
		{
		}

		private void OnAddElementDidEnd(GameObject addedElement)
		{
			// A received bonus is counted now, and OnFinishBonusProgressCounter adds the next
			// element when its count ends; an available bonus has nothing to count, so the next
			// element is added here right away.
			ProgressBonusUIHandler handler = addedElement.GetComponent<ProgressBonusUIHandler>();
			if(handler.IsReceivedBonus())
			{
				handler.StartCountBonuses();
			}
			else
			{
				FinishGameBonusesContainer bonusesContainer = FinishGameInfoContainer.Bonuses;

				// Each configured element is stored in bonusHandlers, so its count is the index of
				// the next bonus; once it reaches the bonus count, the totals are shown and the
				// road map takes over.
				if (bonusHandlers.Count < bonusesContainer.Count)
				{
					FinishGameBonus bonus = bonusesContainer[bonusHandlers.Count];
					GameObject prefab = bonus.Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;
					progressBonusGrid.AddGridElement(prefab, ConfigureBonusProgressElement);
				}
				else
				{
					experienceBonusText.text = FinishGameInfoContainer.TotalExperience.ToString();
					detailsBonusText.text = FinishGameInfoContainer.TotalDetails.ToString();
					ConfigureColors(false);

					roadMapController.AddExperienceProgress(FinishGameInfoContainer.TotalExperience, roadMapLevelAnimationTime);

					// With a level-up, the presentation is finished later by a road map's finish
					// callback instead of here.
					if (!FinishGameInfoContainer.LevelUp)
					{
						FinishPresentation();
					}
				}
			}
		}

		// Private Methods

		private void CreateBonusHandlers()
		{
			// Only the first bonus is added here; the others follow from the grid and counter
			// callbacks.
			FinishGameBonusesContainer bonusesContainer = FinishGameInfoContainer.Bonuses;

			if (bonusesContainer != null && bonusesContainer.Count > 0)
			{
				FinishGameBonus bonus = bonusesContainer[0];
				if (bonus.IsAdvertisementBonus)
				{
					// An ad bonus whose rewarded ad is not ready is dropped and the check repeats
					// on the new first bonus, so leading ad bonuses are removed one after another;
					// if they were all the bonuses, the empty-list branch runs.
					bool isAdReady = AdsCtrl.IsReadyRewardedAd(true);
					if (!isAdReady)
					{
						bonusesContainer.RemoveBonus(bonus);
						CreateBonusHandlers();
						return;
					}
				}

				GameObject prefab = bonus.Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;
				progressBonusGrid.AddGridElement(prefab, ConfigureBonusProgressElement);
			}
			else if (!FinishGameInfoContainer.LevelUp)
			{
				FinishPresentation();
			}
		}

		private void ConfigureBonusProgressElement(GameObject progressBonusElement)
		{
			ProgressBonusUIHandler handler = progressBonusElement.GetComponent<ProgressBonusUIHandler>();
			// Elements must be configured in bonus-list order: with two handlers already stored,
			// this element gets Bonuses[2].
			FinishGameBonus progressBonus = FinishGameInfoContainer.Bonuses[bonusHandlers.Count];
			handler.InitializeWithProgressBonus(progressBonus);
			handler.onCounterEndCallback = OnFinishBonusProgressCounter;
			handler.onCounterStartCallback = OnStartBonusProgressCounter;
			handler.onBonusPressedCallback = OnAvailableBonusPressed;
			bonusHandlers.Add(handler);
		}

		private void OnFinishBonusProgressCounter(ProgressBonusUIHandler handler)
		{
			FinishGameBonusesContainer bonusesContainer = FinishGameInfoContainer.Bonuses;
			// A handler's position in the list is its bonus index; with 3 bonuses, handlers 0 and
			// 1 add the next element and handler 2 ends the sequence.
			int handlerID = bonusHandlers.IndexOf(handler);

			if (handlerID < bonusesContainer.Count - 1)
			{
				FinishGameBonus bonus = FinishGameInfoContainer.Bonuses[handlerID + 1];
				GameObject prefab = bonus.Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;
				progressBonusGrid.AddGridElement(prefab, ConfigureBonusProgressElement);
			}
			else
			{
				// The animated values are replaced by the final totals in default colours before
				// the road map animation starts.
				experienceBonusText.text = FinishGameInfoContainer.TotalExperience.ToString();
				detailsBonusText.text = FinishGameInfoContainer.TotalDetails.ToString();
				ConfigureColors(false);

				roadMapController.AddExperienceProgress(FinishGameInfoContainer.TotalExperience, roadMapLevelAnimationTime);

				if (!FinishGameInfoContainer.LevelUp)
				{
					FinishPresentation();
				}
			}
		}

		private void OnStartBonusProgressCounter(ProgressBonusUIHandler handler)
		{
			ConfigureColors(true);

			long totalExp = FinishGameInfoContainer.TotalExperience;
			// Computed before the handler's amounts are added, so the exp delta is the share already
			// shown (a zero total gives NaN or infinity) and the details delta the details shown.
			expCorrectingDelta = (float)currentExpValue / totalExp;
			detailsCorrectingDelta = currentDetailsValue;

			// The amounts are added after the correcting values are taken, so Update animates from
			// the previous totals to the new ones.
			currentExpValue += handler.GetExperienceAmount();
			currentDetailsValue += handler.GetDetailsAmount();

			animationProgressTime = 0.0f;
			counterAnimationDurationTime = handler.GetCounterAnimationDuration();
			counterEnabled = true;
		}

		private void OnAvailableBonusPressed(ProgressBonusUIHandler handler)
		{
			// Presses count only after a road map has finished and while no bonus counter is
			// running.
			if(!this.canClickOnBonuses)
				return;

			bool isCounterInProgress = false;

			foreach(ProgressBonusUIHandler handlerEntry in this.bonusHandlers)
			{
				if(handlerEntry.IsBonusCounterInProgress())
				{
					isCounterInProgress = true;
					break;
				}
			}

			if(!isCounterInProgress)
			{
				if (handler.IsAdvertisementBonus && !adsUsed)
				{
					// adsUsed is set right after the request rather than in the callback, so a
					// failed or cancelled ad still uses up the offer.
					AdsCtrl.ShowRewardedAds(AdsCtrl.AdsType.PostCombatAds, ShowingAdCallBack);
					adsUsed = true;
				}
				else if (handler.IsPremiumBonus)
				{
					Core.Metrica.Metrica.ReportEventShopEnter("BattlePremiumBonus");
					// Stores the bundles category under the shop redirect key before leaving for
					// the menu.
					PlayerPrefs.SetInt(WindowManager.RedirectToShopKey(), (int)ShopBtn.Categories.Bundles);
					Core.Client.ScenesManager.ExitToMenu();
				}
			}
		}

		private void ShowingAdCallBack(bool result)
		{
			// A failed ad leaves the bonus unreceived and the count unchanged.
			if (!result)
			{
				return;
			}

			FinishGameBonus adsbonus = FinishGameInfoContainer.Bonuses.FirstOrDefault(bonus => bonus.IsAdvertisementBonus);

			// The count runs from the details already shown; with 40 shown and a 50 ad bonus it
			// runs from 40 to 90.
			this.detailsCorrectingDelta = this.currentDetailsValue;
			// Only the details count changes here; the experience start and end stay as the last
			// bonus count left them.
			this.currentDetailsValue += adsbonus.Details;
			adsbonus.SubmitIsReceived();
			this.animationProgressTime = 0.0f;
			this.counterAnimationDurationTime = 2.0f;
			this.counterEnabled = true;

			// The state switch is applied to the first element that is an ad bonus, if there is
			// one.
			ProgressBonusUIHandler handeler = bonusHandlers.Find((ProgressBonusUIHandler item) => item.IsAdvertisementBonus);
			if (handeler != null)
			{
				handeler.SwitchNonReceivedBonusState();
			}
		}

		private void ConfigureColors(bool counterInProgress)
		{
			this.experienceBonusText.color = counterInProgress ? countInProgressColor : experienceDefaultColor;
			this.detailsBonusText.color = counterInProgress ? countInProgressColor : detailsDefaultColor;
		}

		private void FinishPresentation()
		{
			// Set before the callback, so a listener that queries PresentationFinished already
			// gets true.
			this.presentationFinished = true;

			if (onPresentationFinishedCallback != null)
			{
				onPresentationFinishedCallback.Invoke(this.gameObject);
			}
		}

		// External Callbacks

		private void OnExpProgressFinishedDelegate()
		{
			this.canClickOnBonuses = true;
			this.FinishPresentation();
		}

		// Interface Implementation

		public FinishBoardTabType GetPanelTabType()
		{
			return FinishBoardTabType.PlayerProgressTab;
		}

		public bool PresentationFinished()
		{
			return this.presentationFinished;
		}

		public bool IsAvaialble()
		{
			return true;
		}

		public bool CouldBeInterrupted()
		{
			// Returns false, so this tab reports that its presentation must not be interrupted.
			return false;
		}

		public bool ShouldBeAutoPresented()
		{
			return true;
		}

		public void OnDismissTabPanel()
		{
			//do nothing
		}

		public OnTabPanelPresentationFinished OnPresentationFinished
		{
			get
			{
				return this.onPresentationFinishedCallback;
			}
			set
			{
				this.onPresentationFinishedCallback = value;
			}
		}
	}
}
