/*
 * Tracks one tutorial's progress through an ordered array of steps and persists it as a
 * DynamicTutorialStateInfo per user name and tutorial type. Load takes the PlayerPrefs copy and
 * then the PlayFab user data copy, adopting each only when it is further along. RaiseStep compares
 * the requested step's array position with the saved one: it advances and saves going forward,
 * re-shows the same step, and for earlier steps shows the full step or only its transitive extras.
 * FinishTutorial is the only caller that also writes to PlayFab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolleTia.BackEnd;

using PlayFab;
using PlayFab.ClientModels;

using Newtonsoft.Json;

namespace Tutorial.DynamicTutorial
{
	[Serializable]
	public class DynamicTutorial : MonoBehaviour
	{
		private const string PrefsPrefix = "dnmStp";
		private const string ReadOnlyDataKey = "DynamicTutorial";

		public DynamicTutorialStateInfo StateInfo { get; private set; } = new DynamicTutorialStateInfo();

		[SerializeField] private bool customRaise;
		[SerializeField] protected DynamicTutorialType tutorialType;

		[SerializeField] protected int minLevelToStart;
		[SerializeField] protected int maxLevelToStart = 50;

		[SerializeField] protected int necessaryBattlesCounts;

		[SerializeField] protected DynamicTutorialStep[] steps;

		/// <summary>
		/// If non-empty, FinishTutorial marks completion only when the saved step is one of these.
		/// </summary>
		[SerializeField] private List<DynamicTutorialStep> stepsToLeave = new List<DynamicTutorialStep>();

		/// <summary>
		/// For user abc and type X the key is abc_X_dnmStp; it names both the prefs entry and the
		/// entry in the PlayFab map.
		/// </summary>
		protected string PrefsKey => $"{PlayFabUserNameCtrl.UserName}_{TutorialType}_{PrefsPrefix}";

		public bool CustomRaise => customRaise;

		public DynamicTutorialType TutorialType => tutorialType;

		/// <summary>
		/// True for an unfinished tutorial whose saved step is empty or the first step, or whose
		/// first step may speak again after its wait; e.g. a 3600 second wait after a speech at
		/// 10:00 UTC allows it from 11:00.
		/// </summary>
		public bool IsAbleRaiseFirstStep
		{
			get
			{
				if(steps.Length == 0)
				{
					return false;
				}

				if (StateInfo == null)
				{
					return true;
				}

				if (StateInfo.isCompleted)
				{
					return false;
				}

				if (steps[0].CanBeSpeachAgain)
				{
					if(MathHelper.ToDateTimeFromJavaMilliseconds(StateInfo.lastSpeachTime).AddSeconds(steps[0].WaitToBecomeSpeachOffset) < DateTime.UtcNow)
					{
						return true;
					}
				}

				return string.IsNullOrEmpty(StateInfo.currentStepId) || StateInfo.currentStepId == steps[0].StepId;
			}
		}

		/// <summary>
		/// Eligibility: unfinished, with steps, level within bounds and enough matches; e.g. bounds
		/// 3..50 and 5 needed: level 3 with 5 matches passes, with 4 fails.
		/// </summary>
		public bool IsOverrideAnotherTutorials()
		{
			if (steps == null || steps.Length == 0)
			{
				return false;
			}

			if (StateInfo.isCompleted)
			{
				return false;
			}

			int levelUser = PlayFabUserInfoCtrl.currentLevel;
			int battleCountsUser = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT);

			return (levelUser >= minLevelToStart && levelUser <= maxLevelToStart) && !(battleCountsUser < necessaryBattlesCounts);
		}

		public void RaiseFirstStep()
		{
			if (steps.Length > 0)
			{
				RaiseStep(steps[0].StepIdType);
			}
		}

		/// <summary>
		/// The saved step only moves forward here; an id not in steps gets index -1 and shows
		/// nothing.
		/// </summary>
		public void RaiseStep(DynamicTutorialStepType stepId)
		{
			if(UI.UGUI.TutorialManager.IsTutorialInProgress())
			{
				return;
			}
			
			if(steps == null || steps.Length == 0)
			{
				Debug.LogError($"Steps is not setted in dynamic tutorial = {gameObject.name}");
				return;
			}

			if (StateInfo.isCompleted)
			{
				return;
			}

			int levelUser = PlayFabUserInfoCtrl.currentLevel;

			// First showing runs at most once per state, when level and match count allow, and
			// sets isShowedAtLeastOnce.
			if (!StateInfo.isShowedAtLeastOnce && (levelUser >= minLevelToStart && levelUser <= maxLevelToStart))
			{
				int battleCountsUser = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT);
				if(battleCountsUser >= necessaryBattlesCounts)
				{
					StateInfo.isShowedAtLeastOnce = true;

					// If the saved step has StepOnFirstLaunch, that step is raised instead;
					// clearing currentStepId makes the saved index -1, so the recursive call takes
					// the forward branch when the target is in steps, and the set flag stops
					// re-entry.
					int currentUserStepIdIndex = GetStepIndex(StateInfo.currentStepId);
					if (currentUserStepIdIndex != -1 && steps.Length > currentUserStepIdIndex && steps[currentUserStepIdIndex].StepOnFirstLaunch != null)
					{
						StateInfo.currentStepId = string.Empty;
						RaiseStep(steps[currentUserStepIdIndex].StepOnFirstLaunch.StepIdType);
						return;
					}
					else
					{
						Save();
					}
				}
			}

			int expectedById = GetStepIndex(stepId.ToString());
			int currentUserStepId = GetStepIndex(StateInfo.currentStepId);

			// Forward move, e.g. saved index 1 and requested 3: steps 0 to 2 are shut down, step 3
			// is stored with the current time, raised and written to prefs.
			if (expectedById > currentUserStepId)
			{
				for (int i = 0; i < expectedById; i++)
				{
					steps[i].ShutDown();
				}

				StateInfo.currentStepId = stepId.ToString();
				StateInfo.lastSpeachTime = MathHelper.ToJavaScriptMilliseconds(DateTime.UtcNow);

				if(expectedById >= 0 && steps.Length > expectedById)
				{
					steps[expectedById].Raise();
				}

				Save();
			}
			else if(currentUserStepId >= 0 && steps.Length > currentUserStepId)
			{
				// Same step again: all steps are hidden and this one is re-raised, leaving saved
				// state and speech time unchanged.
				if (currentUserStepId == expectedById)
				{
					for (int i = 0; i < steps.Length; i++)
					{
						steps[i].ShutDown();
					}
					if (expectedById >= 0 && steps.Length > expectedById)
					{
						steps[expectedById].Raise();
					}
					return;
				}

				// Requested step is behind the saved one: nothing happens while the saved step is
				// active; otherwise it fully speaks only when allowed and its wait has passed,
				// else only TransitiveRaise runs. The saved step id stays the same.
				if(steps[currentUserStepId].IsActive == false)
				{
					for (int i = 0; i < expectedById; i++)
					{
						steps[i].ShutDown();
					}

					if (expectedById >= 0 && steps.Length > expectedById)
					{
						if (steps[expectedById].CanBeSpeachAgain)
						{
							if(MathHelper.ToDateTimeFromJavaMilliseconds(StateInfo.lastSpeachTime).AddSeconds(steps[expectedById].WaitToBecomeSpeachOffset) < DateTime.UtcNow)
							{
								StateInfo.lastSpeachTime = MathHelper.ToJavaScriptMilliseconds(DateTime.UtcNow);
								steps[expectedById].Raise();
								Save();
							}
							else
							{
								steps[expectedById].TransitiveRaise();
							}
						}
						else
						{
							steps[expectedById].TransitiveRaise();
						}
					}
				}
			}
		}

		public void StopSpecificStep(DynamicTutorialStepType stepId)
		{
			foreach(var step in steps)
			{
				if(step.StepIdType == stepId)
				{
					step.ShutDown();
				}
			}
		}

		/// <summary>
		/// Hides all steps, then marks completion and saves to prefs and PlayFab if stepsToLeave is
		/// empty or contains the saved step; otherwise the tutorial stays unfinished and can be
		/// raised again.
		/// </summary>
		public void FinishTutorial()
		{
			if (steps == null || steps.Length == 0)
			{
				Debug.LogError($"Steps is not setted in dynamic tutorial = {gameObject.name}");
				return;
			}

			if (StateInfo.isCompleted == false)
			{
				foreach (var step in steps)
				{
					step.ShutDown();
				}

				bool mark = false;
				if(stepsToLeave != null && stepsToLeave.Count > 0)
				{
					foreach(var stepToAffect in stepsToLeave)
					{
						if(stepToAffect.StepId == StateInfo.currentStepId)
						{
							mark = true;
							break;
						}
					}
				}
				else
				{
					mark = true;
				}

				if (mark == true)
				{
					StateInfo.isCompleted = true;

					Save(true);
				}
			}
		}

		public void StopAllSteps()
		{
			foreach (var step in steps)
			{
				step.ShutDown();
			}
		}

		/// <summary>
		/// Prefs first, then PlayFab; each replaces the current state only when IsStateInfoNewer
		/// accepts it.
		/// </summary>
		public void Load()
		{
			LoadFromPrefs();

			LoadFromPrivateData();
		}

		#region Prefs
		private void LoadFromPrefs()
		{
			if (PlayerPrefs.HasKey(PrefsKey))
			{
				DynamicTutorialStateInfo info = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<DynamicTutorialStateInfo>(PlayerPrefs.GetString(PrefsKey));

				if (IsStateInfoNewer(info))
				{
					StateInfo = info;
				}
			}
		}

		private void Save(bool saveToPlayFab = false)
		{
			SaveToPrefs();

			if (saveToPlayFab)
			{
				SaveToPrivateData();
			}
		}

		private void SaveToPrefs()
		{
			PlayerPrefs.SetString(PrefsKey, PlayFab.Json.PlayFabSimpleJson.SerializeObject(StateInfo));
		}

		/// <summary>
		/// A completed candidate wins; a shown candidate beats an unshown current state; otherwise
		/// the later step index wins, e.g. 2 over 1, and an equal index keeps the current state.
		/// </summary>
		private bool IsStateInfoNewer(DynamicTutorialStateInfo info)
		{
			if (info.isCompleted)
			{
				return true;
			}

			if (info.isShowedAtLeastOnce && StateInfo.isShowedAtLeastOnce == false)
			{
				return true;
			}

			return GetStepIndex(info.currentStepId) > GetStepIndex(StateInfo.currentStepId);
		}

		private int GetStepIndex(string stepId)
		{
			if (string.IsNullOrEmpty(stepId))
			{
				return -1;
			}

			for (int i = 0; i < steps.Length; i++)
			{
				if (steps[i].StepId == stepId)
				{
					return i;
				}
			}

			return -1;
		}
		#endregion

		#region PlayFab
		private void LoadFromPrivateData()
		{
			if(PlayFabBasicLoader.Instance.userDataDictionary == null || PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey(ReadOnlyDataKey) == false)
			{
				return;
			}

			var entity = DynamicTutorialPlayFabEntity.Deserialize(PlayFabBasicLoader.Instance.userDataDictionary[ReadOnlyDataKey].Value);
			if(entity?.dynamicTutorials == null)
			{
				return;
			}

			if(entity.dynamicTutorials.ContainsKey(PrefsKey))
			{
				var info = entity.dynamicTutorials[PrefsKey];
				if (IsStateInfoNewer(info))
				{
					StateInfo = info;
				}
			}
		}

		/// <summary>
		/// Starts from the cached map so other tutorials' entries survive, sets this key, then
		/// uploads the whole map; a failure is only logged and the prefs copy remains.
		/// </summary>
		private void SaveToPrivateData()
		{
			DynamicTutorialPlayFabEntity entity = new DynamicTutorialPlayFabEntity();

			if (PlayFabBasicLoader.Instance.userDataDictionary != null && PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey(ReadOnlyDataKey))
			{
				entity = DynamicTutorialPlayFabEntity.Deserialize(PlayFabBasicLoader.Instance.userDataDictionary[ReadOnlyDataKey].Value);
			}

			if (entity.dynamicTutorials.ContainsKey(PrefsKey) == false)
			{
				entity.dynamicTutorials.Add(PrefsKey, StateInfo);
			}
			else
			{
				entity.dynamicTutorials[PrefsKey] = StateInfo;
			}

			var request = new UpdateUserDataRequest();
			request.Data = new Dictionary<string, string>
			{
				{ ReadOnlyDataKey, PlayFab.Json.JsonWrapper.SerializeObject(entity) }
			};

			Action<UpdateUserDataResult> successResult = delegate (UpdateUserDataResult callbackResult)
			{
				PlayFabUserInfoCtrl.UpdatePrivateDataKeys(new List<string>() { ReadOnlyDataKey }, null);

				Debug.Log("Update tutorial readonly data!!!");
			};

			Action<PlayFabError> errorResult = (PlayFabError error) => { Debug.LogError("Error while update tutorial readonly data!!!"); };

			PlayFabClientAPI.UpdateUserData(request, successResult, errorResult);
		}
		#endregion
	}
}
