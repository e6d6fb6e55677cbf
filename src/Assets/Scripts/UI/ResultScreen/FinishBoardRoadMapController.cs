/*
 * Drives the result screen's experience road map. It lays randomly chosen tile prefabs side by
 * side to cover every level up to the cap, then animates added experience across those tiles one
 * at a time, and pauses at each level-up to show the panel of unlocked items.
 * InitializePlayerInitialLevel reads the backend level, InitializeProgressBar builds the tiles,
 * and AddExperienceProgress computes a target level and splits the animation time among the tiles
 * it touches. Each tile reports back when it finishes, which starts the next tile or, after the
 * last one, makes the target current. Update moves the player marker and its point counter every
 * frame.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// Also acts as the items info provider handed to each tile and to the new-level panel, so they
    /// can look up what a level unlocks.
    /// </summary>
    public class FinishBoardRoadMapController : MonoBehaviour, IRoadMapItemsInfoProvider
    {
        /// <summary>
        /// Scroll content that receives the tile instances; its parent must carry the ScrollRect
        /// and the viewport RectTransform used for scrolling and width adjustment.
        /// </summary>
        [SerializeField]
        protected GameObject               roadMapHolder;

        /// <summary>
        /// Instantiated once under newLevelItemsRoot by InitializePlayerInitialLevel; the panel
        /// stays hidden until a level-up.
        /// </summary>
        [SerializeField]
        protected GameObject               newLevelItemsPrefab;

        [SerializeField]
        protected GameObject               newLevelItemsRoot;

        /// <summary>
        /// Hidden in Awake; UpdatePlayerMarkerPosition places it on the current level's tile and
        /// shows it unless the chips road map has replaced this view.
        /// </summary>
        [SerializeField]
        protected GameObject               roadMapPlayerMarker;

        [SerializeField]
        protected Text                     playerMarkerExpText;

        [SerializeField]
        protected GameObject               firstLevelPoint;

        /// <summary>
        /// Must not be empty, since InitializeProgressBar picks one entry at random for each tile.
        /// </summary>
        [Header("Road map tiles")]
        [SerializeField]
        protected List<GameObject> roadMapLinePartPrefabs = new List<GameObject>();

        [SerializeField]
        protected GameObject chipsRoadmapObject;

        [SerializeField]
        protected UIBattlesLeftHandler battlesLeftHandler;

        /// <summary>
        /// Level and 0..1 progress read from the backend at start; levels here are one above
        /// PlayFabUserInfoCtrl.currentLevel, so backend level 0 shows as 1.
        /// </summary>
        protected int                   initialPlayerLevel;
        protected float                 initialPlayerLevelProgress;

        /// <summary>
        /// Starting point for the marker and for the next experience addition; updated at each
        /// level-up and when the last tile finishes animating.
        /// </summary>
        protected int                   currentPlayerLevel;
        protected float                 currentPlayerLevelProgress;

        /// <summary>
        /// Target of the running animation, set by CalculateDesiredLevelAndProgress and reused by
        /// RestoreProgressState.
        /// </summary>
        protected int                   desiredPlayerLevel;    
        protected float                 desiredPlayerLevelProgress;

        protected RoadMapUnlockableItemsDataSource roadMapDataSource;

        /// <summary>
        /// Tiles in left-to-right order, which placement, scrolling and the animation chain all
        /// rely on.
        /// </summary>
        protected List<RoadMapLinePartHandler> roadMapLinePartHandlers = new List<RoadMapLinePartHandler>();
        /// <summary>
        /// Tiles to animate for the current addition, in tile order, each with its share of the
        /// total duration; cleared when the chain completes.
        /// </summary>
        protected List<AnimatedLinePartInfo>   animatedPartsInfo = new List<AnimatedLinePartInfo>();

        protected UINewLevelItems               newLevelItemsController;

        /// <summary>
        /// Invoked once the last animated tile finishes.
        /// </summary>
        public  System.Action                   onExpProgressFinishedDelegate;

        /// <summary>
        /// Cleared by ShowChipsRoadmap so the per-frame update stops reactivating the marker.
        /// </summary>
        private bool playerMarkerState = true;

        /// <summary>
        /// Lets LevelUnlockableItemsInfo initialize on demand if a tile asks for item info before
        /// InitializePlayerInitialLevel has run.
        /// </summary>
        private bool isInitialLevelsInitialized;

        private void Awake()
        {
            roadMapPlayerMarker.SetActive(false);
        }

        /// <summary>
        /// Runs every frame so the marker follows the tiles while they animate and scroll.
        /// </summary>
        private void Update()
        {
            UpdatePlayerMarkerPosition();
        }

        public int GetPlayerInitialLevel()
        {
            return initialPlayerLevel;
        }

        public RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level)
        {
            // The data source reference is only set during initialization, so a query forces it
            // first.
            if (!isInitialLevelsInitialized)
            {
                InitializePlayerInitialLevel();
            }

            return roadMapDataSource.LevelUnlockableItemsInfo(level);
        }

        /// <summary>
        /// Must run before InitializeProgressBar and AddExperienceProgress, which use the starting
        /// level values and the items panel created here.
        /// </summary>
        public void InitializePlayerInitialLevel()
        {
            isInitialLevelsInitialized = true;

            roadMapDataSource = gameObject.GetComponent<RoadMapUnlockableItemsDataSource>();

            // Clamped to 0..maxLevel+1. Progress is points over the threshold of the shown level,
            // e.g. 150 points toward 600 gives 0.25; at or past the cap progress is 0.
            initialPlayerLevel      = Mathf.Clamp(PlayFabUserInfoCtrl.currentLevel + 1, 0,  PlayFabUserInfoCtrl.maxLevel + 1);
            initialPlayerLevelProgress = PlayFabUserInfoCtrl.currentLevel < PlayFabUserInfoCtrl.maxLevel ? 
                (float)PlayFabUserInfoCtrl.currentLevelPoints / PlayFabUserInfoCtrl.LevelPointsToLevel(PlayFabUserInfoCtrl.currentLevel + 1) : 0f;
            
            currentPlayerLevel      = initialPlayerLevel;
            currentPlayerLevelProgress = initialPlayerLevelProgress;

            GameObject newLevelItemsGo = Instantiate(newLevelItemsPrefab, newLevelItemsRoot.transform, false);
            newLevelItemsController = newLevelItemsGo.GetComponent<UINewLevelItems>();
            // The panel takes the backend numbering, hence the minus one.
            newLevelItemsController.Initialize(initialPlayerLevel - 1, this, false);
            newLevelItemsController.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the level road map with the chips variant and passes the experience amount on
        /// to it.
        /// </summary>
        public void ShowChipsRoadmap(int additionalExp)
        {
            roadMapHolder.gameObject.SetActive(false);
            roadMapPlayerMarker.gameObject.SetActive(false);
            chipsRoadmapObject.SetActive(true);
            chipsRoadmapObject.GetComponent<FinishBoardChipsRoadmapController>().InitValues(additionalExp);
            playerMarkerState = false;
        }

        /// <summary>
        /// Resumes the tiles paused by OnLevelUpAchieved and resets the panel to the level just
        /// reached.
        /// </summary>
        public void OnPressOkNewLevelItemsController()
        {
            PauseExperienceProgressAnimation(false);

            newLevelItemsController.Initialize(currentPlayerLevel - 1, this, false);
            newLevelItemsController.StopAnimation();
        }

        public void InitializeProgressBar()
        {
            System.Random rnd = new System.Random();

            // Tiles start at level 2 and each covers GetLevelsCount levels from where the previous
            // one ended, until maxLevel+1 is covered. With maxLevel 30 and ten-level tiles, tiles
            // start at 2, 12 and 22, then 32 exceeds 31 and the loop stops. Each tile must report
            // at least one level for the loop to end.
            int tilePartLevel = 2;
            do
            {
                GameObject roadMapTileGo = roadMapLinePartPrefabs[rnd.Next(roadMapLinePartPrefabs.Count)];
                GameObject tileInstance = UITools.AddChild(roadMapHolder, roadMapTileGo);

                Vector3 position = tileInstance.transform.localPosition;
                // The sum is taken before this tile joins the list, so it lands right after the
                // tiles already placed.
                position.x = NextTilePartXPosition();
                tileInstance.transform.localPosition = position;

                RoadMapLinePartHandler linePartHandler = tileInstance.GetComponent<RoadMapLinePartHandler>();
                // These callbacks chain the animation from tile to tile and pause it at level-ups.
                linePartHandler.onAnimationFinished = OnRoadMapLinePartAnimationFinished;
                linePartHandler.onLevelUpDelegate   = OnLevelUpAchieved;
                linePartHandler.ConfigureLevelPointsFromLevel(tilePartLevel, this);
                roadMapLinePartHandlers.Add(linePartHandler);

                tilePartLevel += linePartHandler.GetLevelsCount();

            } while (tilePartLevel <= PlayFabUserInfoCtrl.maxLevel + 1);

            RectTransform roadMapHolderRect = roadMapHolder.GetComponent<RectTransform>();
            // Sizes the content to fit the strip so the ScrollRect's normalized position spans all
            // tiles.
            roadMapHolderRect.sizeDelta = new Vector2(RoadMapContentWidth(), roadMapHolderRect.rect.height);

            for (var i =0; i< roadMapLinePartHandlers.Count; ++i)
            {
                RoadMapLinePartHandler linePartHandler = roadMapLinePartHandlers[i];
                RectTransform rt = linePartHandler.GetComponent<RectTransform>();
                // Indices are assigned in reverse list order, so earlier tiles come later among
                // siblings and render on top of the ones after them.
                rt.SetSiblingIndex(roadMapLinePartHandlers.Count - i - 1);
                
                // Shows the starting state with no animation.
                linePartHandler.ShowExperienceProgress(initialPlayerLevel, initialPlayerLevelProgress);
            }

            RectTransform firstLevelRoomRt = firstLevelPoint.GetComponent<RectTransform>();
            // Puts the first level point after the tiles so it renders above them.
            firstLevelRoomRt.SetSiblingIndex(roadMapLinePartHandlers.Count + 1);            
        }

        /// <summary>
        /// Jumps every tile to the target of the last addition and ends its animation state. Before
        /// any addition that target is level 0 with no progress.
        /// </summary>
        public void RestoreProgressState()
        {
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                linePartHandler.ShowExperienceProgress(desiredPlayerLevel, desiredPlayerLevelProgress);
                linePartHandler.RestoreAnimationProgress();
            }
        }

        public void AddExperienceProgress(int experienceAmount, float totalAnimationDuration, bool adsBonusExp = false, int adsNewLevel = 0)
        {
            // Ignored while a tile is still animating, for non-positive amounts, or when the
            // player started at the cap.
            if (LevelingAnimationInProgress())
            {
                Debug.LogWarning("FinishBoardRoadMapController - another leveling animation is in progress.");
                return;
            }

            if (experienceAmount <= 0)
            {
                Debug.LogWarning("FinishBoardRoadMapController - wrong value for added experience = " + experienceAmount);
                return;
            }

            // initialPlayerLevel - 1 is the backend level, so this checks for the cap.
            if (initialPlayerLevel - 1 == PlayFabUserInfoCtrl.maxLevel)
            {
                return;
            }

            ///newest item is implicit
            if (adsBonusExp)
                newLevelItemsController.Initialize(adsNewLevel, this, true);

            // Sets desiredPlayerLevel and desiredPlayerLevelProgress from the current values plus
            // the added experience.
            CalculateDesiredLevelAndProgress(experienceAmount);

            animatedPartsInfo.Clear();
            // Sum of the animated shares of all touched tiles, used to split the duration: shares
            // 0.3 and 0.5 over 2 seconds give 0.75 s and 1.25 s.
            float fullSegmentLengthInLevels = 0; //it would be 100% otherwise

            //calculate required lengths
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                if (linePartHandler.ShouldBeLevelAnimated(desiredPlayerLevel, desiredPlayerLevelProgress))
                {
                    fullSegmentLengthInLevels += linePartHandler.GetLinePartAnimatedPercentage(desiredPlayerLevel, desiredPlayerLevelProgress);
                }
            }

            //add data to structure
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                if (linePartHandler.ShouldBeLevelAnimated(desiredPlayerLevel, desiredPlayerLevelProgress))
                {
                    float percentage            = linePartHandler.GetLinePartAnimatedPercentage(desiredPlayerLevel, desiredPlayerLevelProgress);
                    float animationTime         = totalAnimationDuration * (percentage / fullSegmentLengthInLevels);

                    AnimatedLinePartInfo animInfo = new AnimatedLinePartInfo(linePartHandler, animationTime);
                    animatedPartsInfo.Add(animInfo);
                }
            }

            //start the first animation
            if (animatedPartsInfo.Count > 0)
            {
                // Only the first tile starts here; OnRoadMapLinePartAnimationFinished starts each
                // later one in turn.
                AnimatedLinePartInfo firstElementInfo = animatedPartsInfo[0];
                firstElementInfo.handler.AnimateLeveling(desiredPlayerLevel, desiredPlayerLevelProgress, firstElementInfo.animationTime);
            }
        }

        public void ScrollToCurrentPlayerLevel()
        {
            ScrollToSpecificLevel(currentPlayerLevel, currentPlayerLevelProgress);
        }

        /// <summary>
        /// Scrolls so the given level sits near mid-screen; levels 1 and below go to the start, and
        /// the cap level or beyond go to the end.
        /// </summary>
        public void ScrollToSpecificLevel(int level, float levelProgress)
        {
            ScrollRect mainScrollRect                       = roadMapHolder.transform.parent.GetComponent<ScrollRect>();
            RectTransform mainScrollContentMaskRectTransform= roadMapHolder.transform.parent.GetComponent<RectTransform>();
            RectTransform mainScrollContentRectTransform    = roadMapHolder.GetComponent<RectTransform>();

            if (level > 1)
            {
                if (level < PlayFabUserInfoCtrl.maxLevel + 1)
                {
                    float controlledLayoutWidthToLevel = 0;
                    // Adds the full widths of tiles before the one holding the level, then the
                    // fraction of that tile reached at the given progress.
                    foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
                    {
                        RectTransform rPartTransform = linePartHandler.GetComponent<RectTransform>();
                        GameObject levelRepresentingRoom = linePartHandler.GetLevelPointObject(level);
                        if (levelRepresentingRoom == null)
                        {
                            controlledLayoutWidthToLevel += rPartTransform.rect.width;
                        } 
                        else
                        {
                            //Level progression to the next item
                            float partialControlledLayoutWidthToLevel = linePartHandler.GetAnimationProgressionForLevel(level, levelProgress);
                            controlledLayoutWidthToLevel += partialControlledLayoutWidthToLevel * rPartTransform.rect.width;
                            break;
                        }
                    }

                    //Compensate with half screen width to primarily display from the beginning of the current level event
                    controlledLayoutWidthToLevel -=  Screen.width / 2f;

                    // The scrollable range is content width minus viewport width. Example: 2400
                    // units to the level minus 540 for a 1080-wide screen gives 1860; with 3200 of
                    // content and a 1080 viewport the range is 2120, so the position is about
                    // 0.88.
                    float maxScrollableWidth = mainScrollContentRectTransform.rect.width - mainScrollContentMaskRectTransform.rect.width;

                    float normalizedPosition = controlledLayoutWidthToLevel / maxScrollableWidth;
                    // Clamped because the offset can fall below zero near the start or past the
                    // range near the end.
                    mainScrollRect.horizontalNormalizedPosition = Mathf.Clamp01(normalizedPosition);
                }
                else
                {
                    mainScrollRect.horizontalNormalizedPosition = 1;
                }
            }
            else
            {
                mainScrollRect.horizontalNormalizedPosition = 0;
            }
        }

        /// <returns>x-offset starting point for the next group of road map tile parts in content space</returns>
        private float NextTilePartXPosition()
        {
            float position = 0;
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                RectTransform prototypeRectTransform     = linePartHandler.gameObject.GetComponent<RectTransform>();

                position += prototypeRectTransform.rect.width;
            }

            return position;
        }

        /// <summary>
        /// Sums tile widths, but the last tile only counts up to the max level point plus a
        /// 200-unit margin.
        /// </summary>
        private float RoadMapContentWidth()
        {
            float rectWidth = 0;
            for (var i =0; i< roadMapLinePartHandlers.Count; ++i)
            {
                RoadMapLinePartHandler    linePartHandler = roadMapLinePartHandlers[i];
                RectTransform prototypeRectTransform    = linePartHandler.gameObject.GetComponent<RectTransform>();
                if (i == roadMapLinePartHandlers.Count - 1)
                {
                    //We need to add margins for the last part, it is also the last level and it may be so that the item for the
                    //last level is sticked at the left edge. It needs space.
                    float widthToMaxLevel = linePartHandler.CalculateTileVisibleWidthForLevel(PlayFabUserInfoCtrl.maxLevel + 1); 
                    rectWidth += widthToMaxLevel + 200;
                }
                else
                {
                    rectWidth += prototypeRectTransform.rect.width;
                }
            }
            RectTransform rtParent    = roadMapHolder.transform.parent.gameObject.GetComponent<RectTransform>();
            RectTransform rtm = roadMapHolder.GetComponent<RectTransform>();

            // sizeDelta is measured against the anchor span, so the parent width covered by the
            // anchors is subtracted. With anchors at 0 and 1 this takes off the whole parent
            // width; with equal anchors it takes off nothing.
            float rectAdjustment = (rtm.anchorMin.x - rtm.anchorMax.x) * rtParent.rect.width;

            return rectWidth + rectAdjustment;
        }

        /// <summary>
        /// True while any tile is still running a leveling animation.
        /// </summary>
        private bool LevelingAnimationInProgress()
        {
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                if (linePartHandler.LevelingAnimationInProgress())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Advances the chain: the next listed tile starts with its precomputed time, and after the
        /// last one the target becomes current, the list is cleared and
        /// onExpProgressFinishedDelegate fires. A handler that is not in the list only logs a
        /// warning.
        /// </summary>
        private void OnRoadMapLinePartAnimationFinished(RoadMapLinePartHandler finishedLinePart)
        {
            if (finishedLinePart != null)
            {
                if (animatedPartsInfo.Count > 0)
                {
                    AnimatedLinePartInfo info = animatedPartsInfo.Find(
                        item => item.handler == finishedLinePart);

                    int index = animatedPartsInfo.IndexOf(info);

                    if (index != -1)
                    {
                        if (index == animatedPartsInfo.Count - 1)
                        {
                            //This was the last element of animation
                            currentPlayerLevel      = desiredPlayerLevel;
                            currentPlayerLevelProgress = desiredPlayerLevelProgress;

                            animatedPartsInfo.Clear();

                            if (onExpProgressFinishedDelegate != null)
                            {
                                onExpProgressFinishedDelegate();
                            }
                        }
                        else
                        {
                            AnimatedLinePartInfo nextInfo = animatedPartsInfo[index + 1];
                            nextInfo.handler.AnimateLeveling(desiredPlayerLevel, desiredPlayerLevelProgress, nextInfo.animationTime);
                        }

                        return;
                    }
                }
            }
            
            Debug.LogWarning("FinishBoardRoadMapController - OnRoadMapLinePartAnimationFinished - failed callback, ");
        }

        /// <summary>
        /// Called by a tile when it crosses a level boundary. Every tile pauses until
        /// OnPressOkNewLevelItemsController, the marker moves to the new level at zero progress,
        /// and the items panel appears after half a second.
        /// </summary>
        private void OnLevelUpAchieved(int newLevel)
        {
            PauseExperienceProgressAnimation(true);
            currentPlayerLevel      = newLevel;
            currentPlayerLevelProgress = 0;

            ShowNewLevelPanelWithDelay(0.5f);

            newLevelItemsController.MarkNewItemsAsOpened();
        }

        /// <summary>
        /// Walks level thresholds from the current state. Example: level 3 at 0.5 of a 100-point
        /// threshold holds 50 points; adding 80 makes 130, which reaches level 4 with 30 left; if
        /// level 4 needs 200, the result is level 4 at 0.15. The walk stops at maxLevel+1 and drops
        /// any leftover points.
        /// </summary>
        private void CalculateDesiredLevelAndProgress(int experienceAmount)
        {
            // Progress is turned back into whole points by truncation, e.g. 0.333 of 100 gives 33.
            int experiencePoints       = (int)(currentPlayerLevelProgress * PlayFabUserInfoCtrl.LevelPointsToLevel(currentPlayerLevel));
            
            int level           = currentPlayerLevel;
            int exp             = experienceAmount;
            do
            {

                int levelThreshold = PlayFabUserInfoCtrl.LevelPointsToLevel(level);

                experiencePoints += exp;

                if (experiencePoints >= levelThreshold)
                {
                    level            += 1;
                    exp              =  experiencePoints - levelThreshold;
                    experiencePoints =  0;
                }
                else
                {
                    exp              = 0;
                }
            }
            while (exp > 0 && level < PlayFabUserInfoCtrl.maxLevel + 1);

            desiredPlayerLevel      = level;
            desiredPlayerLevelProgress = (float)experiencePoints / PlayFabUserInfoCtrl.LevelPointsToLevel(level);
        }

        private void ShowNewLevelPanelWithDelay(float delay)
        {
            StartCoroutine(ShowNewLevelPanelWithDelayCoroutine(delay));
        }

        System.Collections.IEnumerator ShowNewLevelPanelWithDelayCoroutine(float delay)
        {
            // A realtime wait, so it still elapses when the time scale is zero.
            yield return new WaitForSecondsRealtime(delay);

            newLevelItemsController.gameObject.SetActive(true);
            newLevelItemsController.StartAnimation();

            // Brings the newly reached level into view.
            ScrollToCurrentPlayerLevel();
        }

        private void PauseExperienceProgressAnimation(bool pause)
        {
            foreach (RoadMapLinePartHandler linePartHandler in roadMapLinePartHandlers)
            {
                linePartHandler.SetExperienceProgressPause(pause);
            }
        }

        /// <summary>
        /// Finds the first tile that represents the current level. Without one the marker is
        /// hidden; otherwise it moves to that tile's marker transform, converted into the marker
        /// parent's local space.
        /// </summary>
        private void UpdatePlayerMarkerPosition()
        {
            RoadMapLinePartHandler linePartHandler = null;
            foreach(RoadMapLinePartHandler lph in roadMapLinePartHandlers)
            {
                if (lph.IsRepresentingLevel(currentPlayerLevel))
                {
                    linePartHandler = lph;
                    break;
                }
            }

            if (linePartHandler != null)
            {
                roadMapPlayerMarker.SetActive(playerMarkerState);
                
                Transform markerTransform   = linePartHandler.GetPlayerMarkerTransform();
                Vector3 localMarkerPosition = roadMapPlayerMarker.transform.parent.InverseTransformPoint(markerTransform.position);
                roadMapPlayerMarker.transform.localPosition = localMarkerPosition;

                // At the cap, the counter shows the max level's points as full.
                if (PlayFabUserInfoCtrl.maxLevel == currentPlayerLevel - 1)
                {
                    int levelPointsMax = PlayFabUserInfoCtrl.LevelPointsToLevel(PlayFabUserInfoCtrl.maxLevel);
                    playerMarkerExpText.text = levelPointsMax.ToString() + "/" + levelPointsMax.ToString();
                }
                else
                {
                    int levelPointsMax  = PlayFabUserInfoCtrl.LevelPointsToLevel(currentPlayerLevel);
                    // During animation the tile's live progress is used, so the counter climbs
                    // along with the bar.
                    int currentLevelPoints = LevelingAnimationInProgress()
                        ? Mathf.RoundToInt(linePartHandler.GetCurrentLevelProgression() * levelPointsMax)
                        : Mathf.RoundToInt(currentPlayerLevelProgress * levelPointsMax);
                    
                    // Snaps to full when within one point, e.g. 199/200 shows as 200/200.
                    if (levelPointsMax - currentLevelPoints <= 1)
                    {
                        currentLevelPoints = levelPointsMax;
                    }

                    playerMarkerExpText.text = currentLevelPoints.ToString() + "/" + levelPointsMax.ToString();
                }
            }
            else
            {
                roadMapPlayerMarker.SetActive(false);
            }
        }
    }

}
