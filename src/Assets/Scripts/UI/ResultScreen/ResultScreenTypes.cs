/*
 * Types for the finish board on the result screen. They cover the tab kinds, item background sizes
 * and the contract every tab panel meets. They also include a provider of per-level unlockable
 * items and callback delegates for level-ups, finished line-part animations, finished
 * presentations, tab presses and item taps.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    [Serializable]
    public enum FinishBoardTabType
    {
        GameResultsTab = 0,
        PlayerRankingTab = 1,
        PlayerProgressTab = 2,
        GameStatisticsTab = 3,
    }

    [Serializable]
    public enum GameplayItemBackgroundType
    {
        SmallSizeBackground = 0,
        BigSizeBackground = 1,
    }

    /// <summary>
    /// Each panel answers these queries about its tab type and presentation state, and hands its
    /// GameObject out through OnPresentationFinished and OnPanelShow; both are settable, so plain
    /// assignment replaces any handler already stored.
    /// </summary>
    public interface IFinishBoardTabPanel
    {
        FinishBoardTabType GetPanelTabType();

        bool PresentationFinished();

        bool IsAvaialble();

        bool CouldBeInterrupted();

        bool ShouldBeAutoPresented();

        void OnDismissTabPanel();

        OnTabPanelPresentationFinished OnPresentationFinished { get; set; }

        Action<GameObject> OnPanelShow { get; set; }
    }

    public interface IRoadMapItemsInfoProvider
    {
        int GetPlayerInitialLevel();

        RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level);
    }

    public delegate void OnRoadMapLevelUpAchieved(int newLevel);

    public delegate void OnRoadMapLinePartAnimationFinished(RoadMapLinePartHandler finishedLinePart);

    public delegate void OnTabPanelPresentationFinished(GameObject tabPanel);

    public delegate void OnTabPressed(FinishboardTabHandler tabHandler);

    public delegate void OnTapUnlockableItem(RoadMapUnlockableItem item);
}
