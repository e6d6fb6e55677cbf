/*
 * Picks the result panel prefab that matches the current match type and instantiates it under
 * prefabsParent. It also acts as a finish-board tab whose presentation counts as finished after a
 * real-time delay or when the tab is dismissed. OnEnable creates the panel, restarts the delay
 * coroutine and then passes the panel to OnPanelShow, which gets null when no prefab entry
 * matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Matchmaking;
using Core.Shared.GameLogic.GameModes.UsersData;
using UI;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameResultsPanel : MonoBehaviour, IFinishBoardTabPanel
   {
      /// <summary>
      /// Maps one match type to its panel prefab; when several entries share a match type, only the
      /// first one in the array is used.
      /// </summary>
      [Serializable]
      public struct PrefabForGameMode
      {
         public MatchType matchType;
         public GameObject panelPrefab;
      }

      [SerializeField]
      PrefabForGameMode[] prefabs;

      [SerializeField]
      Transform prefabsParent;

      /// <summary>
      /// Instance created from the matched prefab; once it is set, later enables reuse it instead
      /// of instantiating again.
      /// </summary>
      private GameObject currentPanel;


      protected bool presentationFinished = false;
      [SerializeField]
      protected float transitionDelay = 6f;
      protected Coroutine finishPresentationCoroutine;
      protected OnTabPanelPresentationFinished onPresentationFinishedCallback;


      public Action<GameObject> OnPanelShow { get; set; }

      private void OnEnable()
      {
         CreateResultPanel();

         // Stopping the previous run first means each enable restarts the full transitionDelay
         // countdown instead of leaving two timers running.
         if (finishPresentationCoroutine != null)
         {
            StopCoroutine(finishPresentationCoroutine);
         }
         finishPresentationCoroutine = StartCoroutine(FinishPresentationWithDelayCoroutine());

         OnPanelShow?.Invoke(currentPanel);
      }


      private void CreateResultPanel()
      {
         if (currentPanel != null)
            return;

         GameObject prefab = null;

         MatchType currentMatchType = SharedSingletons.GameTypeHandler.CurrentGameMatchType;

         Core.Debug.LogError("FinishBoard mathType:  " + currentMatchType);

         foreach (var item in prefabs)
         {
            if (item.matchType == currentMatchType)
            {
               prefab = item.panelPrefab;
               break;
            }
         }

         if (prefab == null)
            return;

         currentPanel = Instantiate(prefab, prefabsParent);
      }


      /// <summary>
      /// Waits transitionDelay seconds of real time, so a zero time scale does not hold it back,
      /// then marks the presentation finished and clears the stored handle.
      /// </summary>
      private IEnumerator FinishPresentationWithDelayCoroutine()
      {
         yield return new WaitForSecondsRealtime(transitionDelay);

         presentationFinished = true;
         if (finishPresentationCoroutine != null)
         {
            StopCoroutine(finishPresentationCoroutine);
            finishPresentationCoroutine = null;
         }
      }


      #region Finish Board Interaction

      public FinishBoardTabType GetPanelTabType()
      {
         return FinishBoardTabType.GameResultsTab;
      }

      public bool PresentationFinished()
      {
         return presentationFinished;
      }

      public bool IsAvaialble()
      {
         return true;
      }

      public bool CouldBeInterrupted()
      {
         return true;
      }

      public bool ShouldBeAutoPresented()
      {
         return true;
      }

      /// <summary>
      /// Dismissing the tab ends the presentation at once and cancels any pending countdown.
      /// </summary>
      public void OnDismissTabPanel()
      {
         presentationFinished = true;
         if (finishPresentationCoroutine != null)
         {
            StopCoroutine(finishPresentationCoroutine);
            finishPresentationCoroutine = null;
         }
      }

      public OnTabPanelPresentationFinished OnPresentationFinished
      {
         get { return onPresentationFinishedCallback; }
         set { onPresentationFinishedCallback = value; }
      }

      #endregion //Finish Board Interaction
   }
}
