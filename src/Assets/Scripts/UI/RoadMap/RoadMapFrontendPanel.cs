/*
 * Shows the player's level progression as a horizontally scrolling road of prefab tiles, each
 * covering a run of levels, with a player marker, an experience readout, a player summary card and
 * a popup for unlockable items. Show records the player's next level and fractional progress, then
 * InitializeProgressBar lays the tiles out left to right and sizes the road to fit them. A
 * coroutine waits one frame before it reveals the canvas, places the marker and scrolls to the
 * player's level. Each frame, Update applies held scroll-button movement and tracks drags on the
 * preview card. A drag shorter than tapEdge counts as a tap and opens the wardrobe shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ResultScreen;
using UI.UGUI;


namespace Assets.Scripts.UI.RoadMap
{
    public partial class RoadMapFrontendPanel : MonoBehaviour, IRoadMapItemsInfoProvider
    {
        [SerializeField]
        protected GameObject frontendRoadMapPrefab;
        [SerializeField]
        protected GameObject roadMapHolder;
        [SerializeField]
        protected GameObject roadMapPlayerMarker;
        [SerializeField]
        protected Text playerMarkerExpText;
        [SerializeField]
        protected GameObject content;
        [SerializeField]
        protected GameObject playerPreviewPanel;
        [SerializeField]
        protected GameObject scrollContent;
        [SerializeField]
        protected UnlockableItemInfoHandler itemInfoPreview;
        [SerializeField]
        protected RoadMapContentHandler roadMapContentHandler;
        [SerializeField]
        protected Canvas roadmapCanvas;

        [Header("Player preview info")]
        [SerializeField]
        protected Text playerNameText;
        [SerializeField]
        protected Text playerLevelText;
        [SerializeField]
        protected Text playerRankText;
        [SerializeField]
        protected Text playerRatingText;
        [SerializeField]
        protected Text playerPositionText;
        [SerializeField]
        protected Text playerIdText;

        /// <summary>
        /// Tiles in left-to-right order; positions, widths, sibling order and marker lookup all
        /// depend on this order.
        /// </summary>
        protected List<RoadMapLinePartHandler> roadMapLinePartHandlers = new List<RoadMapLinePartHandler>();
        protected RoadMapUnlockableItemsDataSource roadMapDataSource;
        /// <summary>
        /// If the last regular tile overshoots the final level by at most this many levels, one
        /// extra tile is appended so the background runs past the end.
        /// </summary>
        private static int OVEREXTENDED_LEVELS_COUNT = 3;

        /// <summary>
        /// The level the player is working towards (current level + 1, clamped to maxLevel + 1),
        /// not the level already reached.
        /// </summary>
        protected int initialPlayerLevel;
        /// <summary>
        /// Fraction 0..1 of the points needed for initialPlayerLevel; 0 once the player is at max
        /// level.
        /// </summary>
        protected float initialPlayerLevelProgress;

        [SerializeField]
        protected float levelPointScale = 0.85f;

        /// <summary>
        /// Normalized ScrollRect units moved per frame while a scroll button is held, so the speed
        /// depends on frame rate.
        /// </summary>
        [SerializeField]
        protected float scrollAdvancePerFrame = 0.0025f;

        [SerializeField]
        protected float itemInfoSpacing = 20.0f;

        [SerializeField]
        protected float speed = 1.0f;

        /// <summary>
        /// Pointer travel, in screen pixels, below which a press on the preview card counts as a
        /// tap rather than a drag.
        /// </summary>
        [SerializeField]
        protected float tapEdge = 16.0f;

        protected bool scrollToLeft;
        protected bool scrollToRight;
        protected float dragDistance;
        protected float currentSpeed;
        protected bool trackDragging;

        protected bool overextendedBackground;

        [UsedImplicitly]
        void Awake()
        {
            overextendedBackground = false;
            roadMapPlayerMarker.SetActive(false);
            roadmapCanvas.enabled = false;
        }

        [UsedImplicitly]
        void Update()
        {
            UpdatePlayerPreviewDragging();
            UpdateScrollingContentPosition();
        }

        void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Roadmap, true);
        }

        void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Roadmap, false);
        }

        public void RestoreScrollPosition()
        {
            // Same clamp as in Show; for example currentLevel 7 gives 8, and at maxLevel 30 it
            // gives 31, which AutoScrollToLevel treats as the far right end.
            initialPlayerLevel = Mathf.Clamp(PlayFabUserInfoCtrl.currentLevel + 1, 0, PlayFabUserInfoCtrl.maxLevel + 1);
            AutoScrollToLevel(initialPlayerLevel);
        }

        public void Show()
        {
            scrollToLeft = false;
            scrollToRight = false;
            itemInfoPreview.gameObject.SetActive(false);
            initialPlayerLevel = Mathf.Clamp(PlayFabUserInfoCtrl.currentLevel + 1, 0, PlayFabUserInfoCtrl.maxLevel + 1);
            // Progress is current points over the points required for the next level; for example
            // 120 of 300 gives 0.4. At max level it is forced to 0.
            initialPlayerLevelProgress = (PlayFabUserInfoCtrl.currentLevel < PlayFabUserInfoCtrl.maxLevel) ? (PlayFabUserInfoCtrl.currentLevelPoints / (float)PlayFabUserInfoCtrl.LevelPointsToLevel(PlayFabUserInfoCtrl.currentLevel + 1)) : 0.0f;
            // The data source must be fetched here before InitializeProgressBar, because tiles
            // call back into LevelUnlockableItemsInfo while they are configured.
            roadMapDataSource = GetComponent<RoadMapUnlockableItemsDataSource>();
            InitializeProgressBar();
            ConfigurePlayerPreview();
        }

        public void InitializeProgressBar()
        {
            // Tiling starts at level 2, and each tile advances the counter by the number of levels
            // it holds. For example, with maxLevel 30 and 10-level tiles, tiles start at 2, 12 and
            // 22, and the loop stops at 32 because 32 > 31. The do-while always makes at least one
            // tile.
            int levelToBeTiled = 2;
            do
            {
                RoadMapLinePartHandler tiledPartHandler = CreateRoadmapTile(levelToBeTiled);
                roadMapLinePartHandlers.Add(tiledPartHandler);
                levelToBeTiled += tiledPartHandler.GetLevelsCount();
            } while (levelToBeTiled <= PlayFabUserInfoCtrl.maxLevel + 1);
            // Continuing the example, extra = 32 - 31 = 1, which is no more than 3, so a fourth
            // tile is added. With maxLevel 25, extra = 32 - 26 = 6 and no tile is added.
            int extraLevelsCount = levelToBeTiled - (PlayFabUserInfoCtrl.maxLevel + 1);

            if (extraLevelsCount <= OVEREXTENDED_LEVELS_COUNT)
            {
                overextendedBackground = true;
                RoadMapLinePartHandler tiledPartHandler = CreateRoadmapTile(levelToBeTiled);
                roadMapLinePartHandlers.Add(tiledPartHandler);
            }

            RectTransform roadMapRect = roadMapHolder.GetComponent<RectTransform>();
            // The width must be set after every tile exists, because RoadMapContentWidth measures
            // the tile list.
            roadMapRect.sizeDelta = new Vector2(RoadMapContentWidth(), roadMapRect.rect.height);

            for (int i = 0; i < roadMapLinePartHandlers.Count; ++i)
            {
                RoadMapLinePartHandler partHandler = roadMapLinePartHandlers[i];
                RectTransform rect = partHandler.GetComponent<RectTransform>();
                // Sibling order is reversed: the first tile gets the highest index and is drawn
                // over later tiles where they overlap.
                rect.SetSiblingIndex(roadMapLinePartHandlers.Count - i - 1);
                partHandler.ShowExperienceProgress(initialPlayerLevel, initialPlayerLevelProgress);
            }

            roadMapContentHandler.InitWithRoadmapTileHandlers(roadMapLinePartHandlers);
            // Marker placement and auto-scroll read world positions and rect sizes, so they wait
            // until layout has run.
            StartCoroutine(DelayedShowRoadMapContent());
        }

        private RoadMapLinePartHandler CreateRoadmapTile(int tiledLevel)
        {
            GameObject part = UITools.AddChild(roadMapHolder, frontendRoadMapPrefab);
            Vector3 partPosition = part.transform.localPosition;
            // The tile is placed at the summed width of the tiles already in the list; it is not
            // yet in the list itself.
            partPosition.x = NextTilePartXPosition();
            part.transform.localPosition = partPosition;
            RoadMapLinePartHandler partHandler = part.GetComponent<RoadMapLinePartHandler>();
            // Only the first tile, which starts at level 2, shows its leading level point.
            partHandler.ShowFirstLevelPoint(tiledLevel == 2);
            partHandler.ApplyScaleToLevelPoints(levelPointScale);
            // This panel is passed as the IRoadMapItemsInfoProvider, so the tile pulls per-level
            // item info through LevelUnlockableItemsInfo.
            partHandler.ConfigureLevelPointsFromLevel(tiledLevel, this);
            partHandler.ConfigureUnlockableItemsWithTapDelegate(TapUnlockableItem);
            return partHandler;
        }

        public void ShowPanel(bool show)
        {
            if (roadmapCanvas != null)
            {
                roadmapCanvas.enabled = show;
            }
        }

        public void OnClickUpgradeButton()
        {
            if (itemInfoPreview != null)
            {
                if (itemInfoPreview.IsPresented())
                {
                    itemInfoPreview.Hide();
                }
            }
            MatchGamePanel matchGamePanel = WindowManager.GetWindow<MatchGamePanel>();
            matchGamePanel.ShowUpgradesPanel(true);
            matchGamePanel.CloseRoadMapPanel();
        }

        public void OnPressBackButton()
        {
            // This only starts the "Hide" animation state; CloseRoadMapPanel is not called from
            // here.
            GetComponent<Animator>().Play("Hide");
        }

        public void CloseRoadMapPanel()
        {
            WindowManager.GetWindow<MatchGamePanel>().CloseRoadMapPanel();
        }

        public void OnPointerUpScrollLeftButton()
        {
            scrollToLeft = false;
        }

        public void OnPointerDownScrollLeftButton()
        {
            // Pressing either scroll button also dismisses any open item popup.
            OnTapAnyPoint();
            scrollToLeft = true;
        }

        public void OnPointerUpScrollRightButton()
        {
            scrollToRight = false;
        }

        public void OnPointerDownScrollRightButton()
        {
            OnTapAnyPoint();
            scrollToRight = true;
        }

        public void OnPlayerPreviewDragOn()
        {
            // Each press restarts the distance count that OnPlayerPreviewDragOff compares with
            // tapEdge, while a drag already in progress keeps its last mouse position.
            dragDistance = 0.0f;
            if (!trackDragging)
            {
                trackDragging = true;
                lastMousePosition = Input.mousePosition;
            }
        }

        public void OnPlayerPreviewDragOff()
        {
            // Total pointer travel under tapEdge pixels is treated as a tap and opens the shop;
            // longer movement is a drag and opens nothing.
            if (dragDistance < tapEdge)
            {
                OnTapCustomizeButton();
            }
            trackDragging = false;
            dragDistance = 0.0f;
            currentSpeed = 0f;
        }

        public void OnTapAnyPoint()
        {
            if (itemInfoPreview != null)
            {
                if (itemInfoPreview.IsPresented())
                {
                    itemInfoPreview.Hide();
                }
            }
        }

        public void OnTapCustomizeButton()
        {
            Core.Metrica.Metrica.ReportEventShopEnter("RoadMapCustomize");
            WindowManager.GetWindow<MatchGamePanel>().CloseRoadMapPanel();
            // The roadmap closes first, and the shop's Wardrobe tab is selected in the callback
            // once the shop panel object exists.
            WindowManager.PushPanel(PanelType.ShopPanel, true, (GameObject newPanel) =>
            {
                ShopPanel shopPanel = newPanel.GetComponent<ShopPanel>();
                shopPanel.OnMenuClickByName("Wardrobe");
            });
        }

        public int GetPlayerInitialLevel()
        {
            return initialPlayerLevel;
        }

        public RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level)
        {
            // Requires Show to have run first, since roadMapDataSource is assigned there.
            return roadMapDataSource.LevelUnlockableItemsInfo(level);
        }

        private void AutoScrollToLevel(int level)
        {
            ScrollRect scrollRect = scrollContent.transform.parent.GetComponent<ScrollRect>();
            // Level 1 or lower scrolls fully left, and maxLevel + 1 or higher scrolls fully right.
            // Only levels in between are located on a tile.
            if (level > 1)
            {
                if (level < PlayFabUserInfoCtrl.maxLevel + 1)
                {
                    RoadMapLinePartHandler targetPartHandler = null;
                    foreach (RoadMapLinePartHandler partHandler in roadMapLinePartHandlers)
                    {
                        var levelPointObject = partHandler.GetLevelPointObject(level);
                        if (levelPointObject != null)
                        {
                            targetPartHandler = partHandler;
                            break;
                        }
                    }
                    if (targetPartHandler != null)
                    {
                        // The scroll target is the owning tile's player-marker transform,
                        // converted into road-holder space, rather than the level point itself.
                        Transform levelPointTransform = targetPartHandler.GetPlayerMarkerTransform();
                        Vector3 levelPointPosition = roadMapHolder.transform.InverseTransformPoint(levelPointTransform.position);

                        RectTransform rectTransform = content.GetComponent<RectTransform>();
                        RectTransform scrollRectTransform = scrollContent.transform.parent.GetComponent<RectTransform>();
                        RectTransform scrollContentRectTransform = scrollContent.GetComponent<RectTransform>();
                        RectTransform playerPreviewPanelRectTransform = playerPreviewPanel.GetComponent<RectTransform>();
                        // The offset is the preview panel's width plus half of the remaining
                        // content width. For example, a 300-wide panel in 1200-wide content gives
                        // 300 + 450 = 750.
                        float playerPreviewPanelWidthOffset = playerPreviewPanelRectTransform.rect.width + (rectTransform.rect.width - playerPreviewPanelRectTransform.rect.width) * 0.5f;
                        float horizontalPositionOffset = levelPointPosition.x - playerPreviewPanelWidthOffset;
                        // Continuing the example, a point at x 2000 with a 5000-wide scroll
                        // content and a 1200-wide viewport gives (2000 - 750) / 3800 ≈ 0.33,
                        // clamped into 0..1.
                        scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(horizontalPositionOffset / (scrollContentRectTransform.rect.width - scrollRectTransform.rect.width));
                    }
                }
                else
                {
                    scrollRect.horizontalNormalizedPosition = 1.0f;
                }
            }
            else
            {
                scrollRect.horizontalNormalizedPosition = 0.0f;
            }
        }

        private void UpdateScrollingContentPosition()
        {
            ScrollRect scrollRect = scrollContent.transform.parent.GetComponent<ScrollRect>();
            if (scrollToLeft)
            {
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition - scrollAdvancePerFrame);
            }
            else if (scrollToRight)
            {
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition + scrollAdvancePerFrame);
            }

            // Held scrolling stops on its own within 1% of either end, so the button must be
            // released and pressed again to scroll further.
            if (scrollRect.normalizedPosition.x < 0.01f)
            {
                scrollToLeft = false;
            }
            if (scrollRect.normalizedPosition.x > 0.99f)
            {
                scrollToRight = false;
            }
        }

        private void UpdatePlayerPreviewDragging()
        {
            // lastMousePosition is refreshed every frame, even when no drag is tracked, so the
            // offset is always a one-frame delta.
            Vector3 _mouseOffset = (Input.mousePosition - lastMousePosition);
            float smoothTime = (trackDragging ? 1.0f : 2.75f);
            if (trackDragging)
            {
                // Movement in every direction counts toward dragDistance, not only horizontal
                // movement.
                dragDistance += _mouseOffset.magnitude;
            }
            // The target speed is the negated horizontal delta only after the drag passes tapEdge,
            // otherwise 0. Smoothing is slower (2.75) when no drag is tracked.
            currentSpeed = Mathf.SmoothDamp(currentSpeed, (dragDistance > tapEdge) ? -_mouseOffset.x : 0f, ref currentSpeed, smoothTime);
            lastMousePosition = Input.mousePosition;
        }

        private void ConfigurePlayerPreview()
        {
            playerNameText.text = PlayFabCtrl.UserName;
            playerLevelText.text = initialPlayerLevel.ToString();
            playerRankText.text = UIRankTools.RankToString(PlayFabUserInfoCtrl.rank, true);
            playerIdText.text = "ID: " + PlayFabCtrl.CurrentPlayFabIDToUniquePlayerId();
            // The rating stays blank until the asynchronous leaderboard request returns in
            // OnUpdateRating.
            playerRatingText.text = string.Empty;
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("mmrRating", 1, OnUpdateRating, null);
        }

        private void OnUpdateRating(bool result, List<PlayFab.ClientModels.PlayerLeaderboardEntry> leaderboard)
        {
            // Nothing is written if the request failed or returned no entries, or if the rating
            // label reference is null.
            if (result && leaderboard.Count > 0 && playerRatingText != null)
            {
                playerRatingText.text = RankRatingEntryUIHandler.DeserializeMMR(leaderboard[0].StatValue);
                // The leaderboard position is zero-based, so 1 is added for display; position 0
                // shows "1".
                playerPositionText.text = (leaderboard[0].Position + 1).ToString();
            }
        }

        private void TapUnlockableItem(RoadMapUnlockableItem item)
        {
            itemInfoPreview.InitializeWithUnlockableItemInfo(item.GetUnlockableItemInfo());
            // The popup is placed in content space next to the tapped item, using the side chosen
            // by CalculateItemInfoPosition.
            itemInfoPreview.transform.localPosition = CalculateItemInfoPosition(item.gameObject.transform);
            itemInfoPreview.Show();
        }

        private Vector3 CalculateItemInfoPosition(Transform origin)
        {
            Vector3 originPosition = content.transform.InverseTransformPoint(origin.position);
            RectTransform playerPreviewPanelRectTransform = playerPreviewPanel.GetComponent<RectTransform>();
            RectTransform rectTransform = content.GetComponent<RectTransform>();
            RectTransform infoTransform = itemInfoPreview.gameObject.GetComponent<RectTransform>();
            float playerPreviewPanelWidthOffset = playerPreviewPanelRectTransform.rect.width + (rectTransform.rect.width - playerPreviewPanelRectTransform.rect.width) * 0.5f;
            float rectHeight = rectTransform.rect.height * 0.5f;
            float rectWidth = infoTransform.rect.width * 0.5f + itemInfoSpacing;
            float rectHeightOffset = infoTransform.rect.height * 0.5f + itemInfoSpacing;
            Vector3 itemPosition = originPosition;
            // The popup goes to the side of the item facing the middle of the area right of the
            // preview panel. For example, with offset 750, an item at x 900 puts the popup half
            // its width plus itemInfoSpacing to the left. The vertical side is chosen the same way
            // against half the content height.
            itemPosition.x += (originPosition.x >= playerPreviewPanelWidthOffset) ? -rectWidth : rectWidth;
            itemPosition.y += (originPosition.y >= rectHeight) ? -rectHeightOffset : rectHeightOffset;
            return itemPosition;
        }

        public void ScrollRectDidScroll(Vector2 changedValue)
        {
            // The popup's position is computed only when an item is tapped, so any scroll
            // dismisses it instead of moving it.
            if (itemInfoPreview != null)
            {
                if (itemInfoPreview.IsPresented())
                {
                    itemInfoPreview.Hide();
                }
            }
        }

        private float NextTilePartXPosition()
        {
            float xPosition = 0.0f;
            foreach (RoadMapLinePartHandler partHandler in roadMapLinePartHandlers)
            {
                RectTransform rect = partHandler.gameObject.GetComponent<RectTransform>();
                // Tiles are laid edge to edge, so the next x position is the sum of all current
                // tile widths.
                xPosition += rect.rect.width;
            }
            return xPosition;
        }

        private float RoadMapContentWidth()
        {
            float contentWidth = 0.0f;
            for (int i = 0; i < roadMapLinePartHandlers.Count; ++i)
            {
                RoadMapLinePartHandler partHandler = roadMapLinePartHandlers[i];
                RectTransform rect = partHandler.gameObject.GetComponent<RectTransform>();
                // Every tile except the last adds its full width; the last adds only the part that
                // should stay reachable.
                bool itemsMatch = (i == roadMapLinePartHandlers.Count - 1);
                if (itemsMatch)
                {
                    if (overextendedBackground && i > 0)
                    {
                        RoadMapLinePartHandler previousPartHandler = roadMapLinePartHandlers[i - 1];
                        RectTransform previousRect = previousPartHandler.gameObject.GetComponent<RectTransform>();
                        // maxLevel + 2 is the point one past the final level, which can only exist
                        // on the appended tile or on the tile before it.
                        int levelPointIndex = PlayFabUserInfoCtrl.maxLevel + 2;
                        bool playerMarkerOnPreviousTile = previousPartHandler.GetLevelPointObject(levelPointIndex) != null;
                        GameObject levelPointObject = playerMarkerOnPreviousTile ? previousPartHandler.GetLevelPointObject(levelPointIndex) : partHandler.GetLevelPointObject(levelPointIndex);
                        if (levelPointObject != null)
                        {
                            RectTransform levelPointRect = levelPointObject.GetComponent<RectTransform>();
                            if (playerMarkerOnPreviousTile)
                            {
                                // A point found on the previous tile has its x measured from that
                                // tile's left edge, so subtracting that tile's width gives how far
                                // it reaches into the last tile. The result is negative when the
                                // point lies before the last tile starts.
                                contentWidth += levelPointRect.localPosition.x - previousRect.rect.width;
                            }
                            else
                            {
                                contentWidth += levelPointRect.localPosition.x;
                            }
                        }
                    }
                    else
                    {
                        // Without an appended tile, the last tile counts only up to the point for
                        // maxLevel + 1.
                        float lastTileVisibleWidth = partHandler.CalculateTileVisibleWidthForLevel(PlayFabUserInfoCtrl.maxLevel + 1);
                        contentWidth += lastTileVisibleWidth;
                    }
                }
                else
                {
                    contentWidth += rect.rect.width;
                }
            }

            RectTransform parent = roadMapHolder.transform.parent.gameObject.GetComponent<RectTransform>();
            RectTransform rectTransform = roadMapHolder.GetComponent<RectTransform>();
            // sizeDelta excludes the part already given by stretched anchors. Adding (anchorMin -
            // anchorMax) times the parent width turns the full content width into a sizeDelta;
            // this term is 0 when both anchors match.
            float extraTransformSpace = (rectTransform.anchorMin.x - rectTransform.anchorMax.x) * parent.rect.width;
            return contentWidth + extraTransformSpace;
        }

        private IEnumerator DelayedShowRoadMapContent()
        {
            // Waiting for the end of the frame lets layout update rect sizes and positions before
            // they are read below.
            yield return new WaitForEndOfFrame();
            ShowPanel(true);
            UpdatePlayerMarkerPosition();
            AutoScrollToLevel(initialPlayerLevel);
        }

        private void UpdatePlayerMarkerPosition()
        {
            RoadMapLinePartHandler targetPartHandler = null;
            foreach (RoadMapLinePartHandler partHandler in roadMapLinePartHandlers)
            {
                // The first tile that represents the target level is used. If no tile matches, the
                // marker is hidden.
                if (partHandler.IsRepresentingLevel(initialPlayerLevel))
                {
                    targetPartHandler = partHandler;
                    break;
                }
            }

            if (targetPartHandler != null)
            {
                roadMapPlayerMarker.SetActive(true);
                Transform playerPositionTransform = targetPartHandler.GetPlayerMarkerTransform();
                Vector3 playerPosition = roadMapPlayerMarker.transform.parent.transform.InverseTransformPoint(playerPositionTransform.position);
                roadMapPlayerMarker.transform.localPosition = playerPosition;
                // At max level (initialPlayerLevel is maxLevel + 1), the readout shows the max
                // level's requirement as full, for example "500/500".
                if (PlayFabUserInfoCtrl.maxLevel == (initialPlayerLevel - 1))
                {
                    int maxLevelPoints = PlayFabUserInfoCtrl.LevelPointsToLevel(PlayFabUserInfoCtrl.maxLevel);
                    playerMarkerExpText.text = maxLevelPoints + "/" + maxLevelPoints;
                }
                else
                {
                    int mandatoryExperience = PlayFabUserInfoCtrl.LevelPointsToLevel(initialPlayerLevel);
                    // Progress is turned back into points: 0.4 of 250 rounds to 100, giving
                    // "100/250".
                    int currentExperience = Mathf.RoundToInt(initialPlayerLevelProgress * mandatoryExperience);
                    playerMarkerExpText.text = currentExperience + "/" + mandatoryExperience;
                }
                RectTransform playerMarkerRect = roadMapPlayerMarker.GetComponent<RectTransform>();
                // This index places the marker after all the tiles, so it draws on top of the
                // road.
                playerMarkerRect.SetSiblingIndex(roadMapLinePartHandlers.Count + 1);
            }
            else
            {
                roadMapPlayerMarker.SetActive(false);
            }
        }
    }
}
