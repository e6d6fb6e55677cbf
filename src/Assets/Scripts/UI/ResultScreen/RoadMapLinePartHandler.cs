/*
 * Drives one segment of the result-screen road map, where the progress line is an Animator clip
 * that is scrubbed by normalized time and each level point stores the clip progress at which it
 * sits. ShowExperienceProgress freezes the clip at the player's starting position and records
 * initialLevel. ConfigureLevelPointsFromLevel gives the points consecutive levels and spawns their
 * item handlers. AnimateLeveling sets a target progress and an animator speed. Update then samples
 * the clip, reports level-ups as points are crossed, and stops at the target before raising
 * onAnimationFinished. LateUpdate plays progress sounds while the clip is running and not paused.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
	public class RoadMapLinePartHandler:MonoBehaviour
	{
		/// <summary>
		/// Tolerance used in CheckForLevelup so a point still counts as reached when the sampled
		/// time lands just short of it, e.g. 0.9995 against a point at 1.0.
		/// </summary>
		const float CORRECTING_DELTA = 0.001f;

		public OnRoadMapLinePartAnimationFinished onAnimationFinished;

		[Header("Level points")]
		[SerializeField]
		protected List<LevelPointInfo> levelPoints = new List<LevelPointInfo> ();
		[SerializeField]
		protected GameObject levelItemsPrefab;
		[SerializeField]
		protected GameObject firstLevelPoint;
		[SerializeField]
		protected GameObject playerMarkerPositionObject;

		[SerializeField]
		protected float minCounterTime = 2.0f;
		[SerializeField]
		protected AudioClip[] expProgressSounds;
		[SerializeField]
		protected AudioSource audioSource;

		public OnRoadMapLevelUpAchieved onLevelUpDelegate;

		protected Animator animator;

		/// <summary>
		/// Last settled clip position, from 0 to 1; it changes only in ShowExperienceProgress and
		/// when an animation reaches its target, not every frame.
		/// </summary>
		protected float currentAnimationProgress;
		/// <summary>
		/// Target clip position of the running animation; reset to 0 once it is reached.
		/// </summary>
		protected float desiredAnimationProgress;

		protected bool animationInProgress;
		protected bool experienceProgressPaused;
		/// <summary>
		/// Speed to restore when a pause ends; 0 while idle.
		/// </summary>
		protected float currentAnimationSpeed;

		/// <summary>
		/// Window in normalized time within which a point may count as reached; Awake replaces this
		/// default with a value derived from the clip.
		/// </summary>
		protected float levelupMinimalDifference = 0.01f;

		protected IRoadMapItemsInfoProvider roadMapInfoProvider;

		protected static int EXP_PROGRESS_ANIMATION = Animator.StringToHash("ExperienceProgressAnimation");
		/// <summary>
		/// Padding in local units added past the rightmost reached point in
		/// CalculateTileVisibleWidthForLevel.
		/// </summary>
		protected static float LAST_LEVEL_SPACING = 150.0f;

		/// <summary>
		/// Player level at the start, set by ShowExperienceProgress; points at or below it are
		/// never reported through onLevelUpDelegate.
		/// </summary>
		protected int initialLevel;
		
		#region MONOBEHAVIOUR

		/// <summary>
		/// GetLevelupMinimalDifference reads the clip playing on layer 0, so the Animator must
		/// already have a clip active when Awake runs.
		/// </summary>
		void Awake()
		{
			this.animator = this.GetComponent<Animator>();
			this.levelupMinimalDifference = this.GetLevelupMinimalDifference();
			this.animationInProgress = false;
			this.experienceProgressPaused = false;
			this.currentAnimationSpeed = 0.0f;
        }

		void Update()
		{
			// Progress is read from the animator rather than from currentAnimationProgress, so
			// level-ups fire as the clip actually moves.
			if (this.animationInProgress == true && this.experienceProgressPaused == false)
			{
				float animationProgress = this.GetAnimationCurrentProgress();
				this.CheckForLevelup(animationProgress);

				if (this.desiredAnimationProgress <= animationProgress)
				{
					this.animationInProgress = false;

					// The clip may have run past the target during the last frame; zero speed
					// freezes it where it is.
					this.animator.speed = 0.0f;

					this.currentAnimationSpeed = 0.0f;
					// The stored value is the target rather than the sampled time, so later
					// calculations start from the requested position even after a small overshoot.
					this.currentAnimationProgress = this.desiredAnimationProgress;
					this.desiredAnimationProgress = 0.0f;

					if (this.onAnimationFinished != null)
					{
						this.onAnimationFinished(this);
					}
				}
			}
		}

        /// <summary>
        /// Uses unscaled time, so sound pacing ignores Time.timeScale; with minCounterTime 2, a
        /// sound plays at most once every 2 seconds while progress runs.
        /// </summary>
        protected float lastCounterSoundTime;
        void LateUpdate()
		{
            if (animationInProgress && !experienceProgressPaused)
            {
                if ((Time.unscaledTime - lastCounterSoundTime) < minCounterTime)
                    return;

                lastCounterSoundTime = Time.unscaledTime;
                
                if (expProgressSounds != null && expProgressSounds.Length > 0)
                    audioSource.PlayOneShot(expProgressSounds[UnityEngine.Random.Range(0, expProgressSounds.Length)]);
            }
            else
            {
                // When idle or paused, any progress sound still playing is cut off.
                if ((audioSource != null) && (audioSource.isPlaying))
                    audioSource.Stop();
            }
        }
		#endregion

		public void ShowFirstLevelPoint(bool show)
		{
			if (this.firstLevelPoint != null)
			{
				this.firstLevelPoint.SetActive(show);
			}
		}

		/// <summary>
		/// Seeks the clip back to the last settled progress; speed is zeroed first so the state
		/// stays frozen there.
		/// </summary>
		public void RestoreAnimationProgress()
		{
			this.animator.speed = 0.0f;
			this.animator.Play(EXP_PROGRESS_ANIMATION, -1, this.currentAnimationProgress);
		}

		/// <summary>
		/// On pause, the current speed is saved and the clip is frozen; on resume, the saved speed
		/// is put back. Update also skips level checks while paused.
		/// </summary>
		public void SetExperienceProgressPause(bool pause)
		{
			this.experienceProgressPaused = pause;

			if (pause == true)
			{
				this.currentAnimationSpeed = this.animator.speed;
				this.animator.speed = 0.0f;
			}
			else
			{
				this.animator.speed = this.currentAnimationSpeed;
			}
		}

		/// <summary>
		/// Returns the fraction (0 to 1) of the way from the last reached point to the next point.
		/// Example with points at 0.2 and 0.6 and the clip at 0.5: (0.5 - 0.2) / 0.4 = 0.75. Before
		/// the first point it returns clip / first point, e.g. 0.1 / 0.2 = 0.5. Past the last point
		/// it returns 1, and with no points it returns 0.
		/// </summary>
		public float GetCurrentLevelProgression()
		{
			if (this.levelPoints.Count > 0)
			{
				float animationProgress = this.GetAnimationCurrentProgress();
				LevelPointInfo currentLevelPointInfo = null;
				for (int i = levelPoints.Count - 1; i >= 0; i--)
				{
                    LevelPointInfo levelPointInfo = levelPoints[i];

					if (levelPointInfo.tilePartAnimationProgress <= animationProgress)
					{
						currentLevelPointInfo = levelPointInfo;
						break;
					}
				}

				if (currentLevelPointInfo != null)
				{
					float progressDiff = animationProgress - currentLevelPointInfo.tilePartAnimationProgress;

					int indexOfCurrentLevelPoint = this.levelPoints.IndexOf(currentLevelPointInfo);
					if (indexOfCurrentLevelPoint < this.levelPoints.Count - 1)
					{
						LevelPointInfo nextLevelPointInfo = this.levelPoints[indexOfCurrentLevelPoint + 1];

						float totalProgressDiff = nextLevelPointInfo.tilePartAnimationProgress - currentLevelPointInfo.tilePartAnimationProgress;

						return Mathf.Clamp01(progressDiff / totalProgressDiff);
					}
					else
					{
						return 1.0f;
					}
				}
				else
				{
					return Mathf.Clamp01(animationProgress / this.levelPoints[0].tilePartAnimationProgress);
				}
			}

			return 0.0f;
		}

		public GameObject GetLevelPointObject(int level)
		{
			foreach (LevelPointInfo info in this.levelPoints)
			{
				if (info.representedLevel == level)
				{
					return info.levelPoint;
				}
			}

			return null;
		}
			
		public Transform GetPlayerMarkerTransform()
		{
			return this.playerMarkerPositionObject.transform;
		}

		/// <summary>
		/// The segment covers levels from one below the first point's level up to, but not
		/// including, the last point's level. Inside that range the method is true only if the
		/// target lies past the current progress. Targets at or above the last level are true while
		/// the segment is not yet full. Lower targets, or a segment already at 1, give false.
		/// </summary>
		public bool ShouldBeLevelAnimated(int level, float levelProgress)
		{
			int firstLevel = this.levelPoints[0].representedLevel - 1;
			int lastLevel = this.levelPoints[this.levelPoints.Count - 1].representedLevel;

            if (this.currentAnimationProgress < 1.0f)
			{
				if (level < lastLevel && level >= firstLevel)
				{
					float finalProgressForLevel = this.GetAnimationProgressionForLevel(level, levelProgress);

                    return (this.currentAnimationProgress < finalProgressForLevel);
				}
				else if (level >= lastLevel)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Remaining clip distance to the target; 0 when no animation is needed.
		/// </summary>
		public float GetLinePartAnimatedPercentage(int level, float levelProgress)
		{
			if (this.ShouldBeLevelAnimated(level, levelProgress) == true)
			{
				return this.GetAnimationProgressionForLevel(level, levelProgress) - this.currentAnimationProgress;
			}
			else
			{
				return 0.0f;
			}
		}

		public bool LevelingAnimationInProgress()
		{
			return this.animationInProgress;
		}

		public int GetLinePartStartingLevel()
		{
			if (this.levelPoints.Count > 0)
			{
				return this.levelPoints[0].representedLevel;
			}
			else
			{
				// -1 marks a segment with no points.
				return -1;
			}
		}

		/// <summary>
		/// Example: points for levels 5 to 8 mean levels 4 to 7 belong here, where level 4 is the
		/// stretch before the first point.
		/// </summary>
		public bool IsRepresentingLevel(int level)
		{
			if (this.levelPoints.Count > 0)
			{
				int firstLevel = this.levelPoints[0].representedLevel - 1;
				int lastLevel = this.levelPoints[this.levelPoints.Count - 1].representedLevel;

				return firstLevel <= level && level < lastLevel;
			}
			else
			{
				return false;
			}
		}

		public int GetLevelsCount()
		{
			return this.levelPoints.Count;
		}

        /// <summary>
        /// Gives the points consecutive levels in list order, starting at startingLevel. The
        /// counter advances even when a point has no items handler. Each call adds a new items
        /// child under every point. Points at or below initialLevel are flagged so they never
        /// trigger a level-up.
        /// </summary>
        public void ConfigureLevelPointsFromLevel(int startingLevel, IRoadMapItemsInfoProvider infoProvider)
		{
			this.roadMapInfoProvider = infoProvider;

            foreach (LevelPointInfo item in this.levelPoints)
			{
				item.representedLevel = startingLevel;
				item.levelupSent = item.representedLevel <= this.initialLevel;

				GameObject itemsObject = item.levelPoint.AddChild (this.levelItemsPrefab);
				RoadMapLevelItemsHandler levelItemsHandler = itemsObject.GetComponent<RoadMapLevelItemsHandler> ();
				if (levelItemsHandler != null)
				{
					// Levels up to one past the backend maxLevel get their items. With maxLevel
					// 30, level 31 is shown and level 32 is hidden together with its background
					// and progress line pieces.
					if(startingLevel <= SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel + 1)
					{
						levelItemsHandler.InitiliazeWithLevel(startingLevel, item.itemSlots, roadMapInfoProvider);
						var infoItem = this.roadMapInfoProvider.LevelUnlockableItemsInfo(startingLevel);
						ConfigureAdditionalInfoText(item,infoItem);
					}
					else
					{
						item.levelPoint.SetActive(false);	

						foreach(var backgroundLevel in item.backgroundLevelLines)
							backgroundLevel.SetActive(false);
                        
						foreach(var progressLevel in item.progressLevelLines)
							progressLevel.SetActive(false);
					}
				}
				startingLevel++;
			}
		}

		/// <summary>
		/// Returns how much of the segment's width to reveal for a level: 0 before the first point,
		/// the full width at or past the last point, and otherwise the largest local x among the
		/// points up to and including the level's point, plus LAST_LEVEL_SPACING. The maximum
		/// handles lines that turn back. Example: points at x 100, 300 and 250, asking for the
		/// third point, gives 300 + 150 = 450.
		/// </summary>
		public float CalculateTileVisibleWidthForLevel(int level)
		{
			RectTransform myRect = this.gameObject.GetComponent<RectTransform>();

			LevelPointInfo first = this.levelPoints[0];
			LevelPointInfo last = this.levelPoints[this.levelPoints.Count - 1];

			if (level < first.representedLevel)
			{
				return 0.0f;
			}
			else if (level >= last.representedLevel)
			{
				// at the end return the entire tile width
				return myRect.rect.width;
			}
			else
			{
				GameObject levelPoint = this.GetLevelPointObject(level);
				if (levelPoint != null)
				{
					LevelPointInfo pointInfo = this.levelPoints.First (item => item.levelPoint == levelPoint);
					int pointIndex = this.levelPoints.IndexOf(pointInfo);
                    float currentPivotX = levelPoint.GetComponent<RectTransform>().localPosition.x;

					for (int i = 0; i < pointIndex; i ++)
					{
						LevelPointInfo auxPoint = this.levelPoints[i];
						float auxPivotX = auxPoint.levelPoint.GetComponent<RectTransform>().localPosition.x;

						if (auxPivotX > currentPivotX)
						{
							currentPivotX = auxPivotX;
						}
					}

					return currentPivotX + RoadMapLinePartHandler.LAST_LEVEL_SPACING;
				}			
			}

			// Fallback when no point represents the level.
			return myRect.rect.width;
		}

		/// <summary>
		/// Freezes the clip at the player's current position: 0 below the segment, 1 at or past its
		/// last level, and otherwise the position mapped by GetAnimationProgressionForLevel. It
		/// also records initialLevel for the level-up checks.
		/// </summary>
		public void ShowExperienceProgress(int currentPlayerLevel, float currentLevelProgress)
		{
			this.initialLevel = currentPlayerLevel;
			int firstLevel = this.levelPoints[0].representedLevel - 1;
			int lastLevel = this.levelPoints[this.levelPoints.Count - 1].representedLevel;

			this.animator.speed = 0.0f;
			this.currentAnimationSpeed = 0.0f;

			float animationProgress = 0.0f;
            if (currentPlayerLevel < firstLevel)
			{
				animationProgress = 0.0f;
			}
			else if (lastLevel <= currentPlayerLevel)
			{
				animationProgress = 1.0f;
            }
			else
			{
				animationProgress = this.GetAnimationProgressionForLevel(currentPlayerLevel, currentLevelProgress);
			}

			this.currentAnimationProgress = animationProgress;
			this.animator.Play(EXP_PROGRESS_ANIMATION, -1, animationProgress);
		}

		/// <summary>
		/// Speed is chosen so the clip covers the remaining distance in duration seconds. Example:
		/// a 4 s clip going from 0.25 to 0.75 needs 2 s of clip time, so with duration 1 the speed
		/// is 2. While paused, the speed is only stored so that resuming can apply it.
		/// </summary>
		public void AnimateLeveling(int desiredLevel, float desiredLevelProgress, float duration)
		{
			if (this.ShouldBeLevelAnimated(desiredLevel, desiredLevelProgress) == true)
			{
				this.desiredAnimationProgress = this.GetAnimationProgressionForLevel(desiredLevel, desiredLevelProgress);
                float progressDifference = Mathf.Clamp01(this.desiredAnimationProgress - this.currentAnimationProgress);
				float animationTime = progressDifference * this.GetTotalAnimationDuration();
                this.animationInProgress = true;

				this.currentAnimationSpeed = animationTime / duration;

				this.animator.speed = this.experienceProgressPaused == true ? 0.0f : this.currentAnimationSpeed;
			}
		}

		public void ApplyScaleToLevelPoints(float scaleFactor)
		{
			foreach (LevelPointInfo info in this.levelPoints)
			{
				// z stays 1 so only the on-screen size changes.
				info.levelPoint.transform.localScale = new UnityEngine.Vector3(scaleFactor, scaleFactor, 1);
			}
		}

		public void ConfigureUnlockableItemsWithTapDelegate(OnTapUnlockableItem onTapDelegate)
		{
			foreach (LevelPointInfo info in this.levelPoints)
			{
                var levelItemsHandler = info.levelPoint.GetComponentInChildren<RoadMapLevelItemsHandler>();

                if (levelItemsHandler != null)
				{
					levelItemsHandler.ConfigureUnlockableItemsWithTapDelegate(onTapDelegate);
				}
			}
		}

		#region INTERNAL METHODS

		/// <summary>
		/// Assumes layer 0 is currently playing at least one clip.
		/// </summary>
		private float GetTotalAnimationDuration()
		{
			AnimatorClipInfo[] clipInfoArray = this.animator.GetCurrentAnimatorClipInfo(0);

			return clipInfoArray[0].clip.length;
		}

		private float GetAnimationCurrentProgress()
		{
			return this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		}

		/// <summary>
		/// Example: a 30 fps, 2 s clip has 60 frames, giving 2 / 60 ≈ 0.033.
		/// </summary>
		private float GetLevelupMinimalDifference()
		{
			AnimatorClipInfo[] clipInfoArray = this.animator.GetCurrentAnimatorClipInfo(0);
			float frameCount = clipInfoArray[0].clip.frameRate * clipInfoArray[0].clip.length;

			// one more frame beside the current one
			return 2.0f * (1.0f / frameCount);
		}

		/// <summary>
		/// The level one below the first point runs from 0 up to the first point. A level that has
		/// a point runs from that point to the next point, or to 1 after the last point. Example
		/// with level 5 at 0.2 and level 6 at 0.6: level 5 with progress 0.5 gives 0.2 + 0.4 × 0.5
		/// = 0.4. Levels at or above the last give 1, and levels below the range give 0.
		/// </summary>
		public float GetAnimationProgressionForLevel(int level, float levelProgress)
		{
			// detect limit cases
			int firstLevel = this.levelPoints[0].representedLevel - 1;
			int lastLevel = this.levelPoints[this.levelPoints.Count - 1].representedLevel;
			if (level == firstLevel)
			{
				LevelPointInfo info = this.levelPoints[0];
				return info.tilePartAnimationProgress * levelProgress;
			}
			else if (level >= lastLevel)
			{
				return 1.0f;
			}
			else if (level > firstLevel && level < lastLevel)
			{
                var levelInfo = this.levelPoints.Find(item => item.representedLevel == level);
                
				float initialProgress = levelInfo.tilePartAnimationProgress;
				float finalProgress = 0.0f;

				int indexOfLevelInfo = this.levelPoints.IndexOf(levelInfo);
				if (indexOfLevelInfo < this.levelPoints.Count - 1)
				{
					LevelPointInfo auxLevelPoint = this.levelPoints[indexOfLevelInfo + 1];
					finalProgress = auxLevelPoint.tilePartAnimationProgress - initialProgress;
				}
				else
				{
					finalProgress = 1.0f - initialProgress;
				}

				initialProgress += finalProgress * levelProgress;

				return Mathf.Clamp(initialProgress, 0.0f, 1.0f);
			}

			return 0.0f;
		}

		/// <summary>
		/// Taken together, the conditions mark a point as reached once the clip is at it, past it,
		/// or no more than CORRECTING_DELTA short of it (a smaller gap if levelupMinimalDifference
		/// is smaller), and only if it has not been marked before. Its items are unlocked with
		/// animation. After the first callback the method returns, so at most one level-up is
		/// reported per frame and later points are handled in the following frames.
		/// </summary>
		private void CheckForLevelup(float currentAnimationProgress)
		{
			foreach (LevelPointInfo levelInfo in this.levelPoints)
			{
				float progressDiff = Mathf.Abs(currentAnimationProgress - levelInfo.tilePartAnimationProgress);

				if ((progressDiff < this.levelupMinimalDifference || currentAnimationProgress >= levelInfo.tilePartAnimationProgress) && levelInfo.levelupSent == false && currentAnimationProgress + CORRECTING_DELTA >= levelInfo.tilePartAnimationProgress)
				{
					levelInfo.levelupSent = true;

                    var levelItemsHandler = levelInfo.levelPoint.GetComponentInChildren<RoadMapLevelItemsHandler>();
                    
                    if (levelItemsHandler != null)
					{
						levelItemsHandler.SetUnlockedStatus(true, true);
					}

                    
					// Points at or below initialLevel are marked and unlocked silently, and the
					// loop goes on to the next point.
					if (levelInfo.representedLevel > this.initialLevel && this.onLevelUpDelegate != null)
					{
						this.onLevelUpDelegate(levelInfo.representedLevel);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Sets the label from localization only in the finish-board state and clears it otherwise.
		/// The label is left untouched when there is no label, no info or no key.
		/// </summary>
		private void ConfigureAdditionalInfoText(LevelPointInfo levelPoint, RoadMapLevelUnlockableItemsInfo infoItem)
		{
			if(levelPoint.levelInfoText != null && infoItem != null && !string.IsNullOrEmpty(infoItem.additionalInfoKey))
			{
				if(GameState.IsFinishBoardState())
				{
					levelPoint.levelInfoText.text = global::UI.UGUI.Localization.Get(infoItem.additionalInfoKey);
				}
				else
				{
					levelPoint.levelInfoText.text = string.Empty;
				}
			}
		}
		#endregion
	}
}
