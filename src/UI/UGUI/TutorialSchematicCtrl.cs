/*
 * Runs a swipeable tutorial schematic. Start collects the Animator of each child
 * TutorialSchematicPart into parts, and each DragSnapper snap calls OnScrollTo, which restarts
 * that part's animation and tracks currentIndex. A part reports completion through OnPlayed, which
 * records it in playedParts and shows the right arrow; going back to a played part shows the arrow
 * at once. The button handlers finish a tutorial part, pick a match type and return to the menu.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using MatchTypeHandler = Core.MatchTypeHandler;

namespace UI.UGUI
{
    public class TutorialSchematicCtrl : MonoBehaviour
    {
        public GameObject[] indexSprites;
        public GameObject arrowRight;
        public Text startButtonLabel;
        public GameObject finishButton;
        public DragSnapper dragSnapper;
        public GameObject fadeObject;
        /// <summary>
        /// Filled in Start, not from the inspector; a part's position in this list is the item
        /// index that DragSnapper reports.
        /// </summary>
        [NonSerialized] 
        public List<Animator> parts = new List<Animator>();

        /// <summary>
        /// Parts that reported completion while they were current; entries are never removed, so
        /// the arrow stays available for them.
        /// </summary>
        private List<Animator> playedParts = new List<Animator>();
        private GameObject currentIndexSprite;

        /// <summary>
        /// Stays -1 until the first snap, so OnPlayed ignores every report before then.
        /// </summary>
        private int currentIndex = -1;

        private void Awake()
        {
            if (startButtonLabel != null)
            {
                // Once the capture-point schematic has been passed, the button shows the finish
                // text instead of the combat text.
                startButtonLabel.text = TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialCapturePointSchematic)
                    ? Localization.Get("tutorial_schematic_rules_finish_button")
                    : Localization.Get("tutorial_schematic_rules_combat_button");
            }
            if (dragSnapper)
            {
                // Subscribed in Awake, before Start fills parts and scrolls to item 0.
                dragSnapper.OnSnapEnded += OnScrollTo;
            }
        }

        private void Start()
        {
            // The parts are the schematic parts shown under this view, in their order.
            foreach (var part in GetComponentsInChildren<TutorialSchematicPart>())
            {
                parts.Add(part.GetComponent<Animator>());
            }
            if (dragSnapper)
            {
                dragSnapper.ScrollToItem(0, true);
            }
            StatisticCtrl.TutorialPart2Start();
        }
        
        public void OnArrow()
        {
            if (currentIndex == (parts.Count - 1))
            {
            }
        }

        public void OnExit()
        {
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCapturePointSchematic))
            {
                StatisticCtrl.TutorialPart2End();
            }
            TutorialManager.FinishTutorialPart();
            PlayFabUserInfoCtrl.SaveLastRoom(string.Empty);
            Core.Client.ScenesManager.ExitToMenu();
        }

        public void OnScrollTo(int index)
        {
            // Pulls out-of-range snaps back into range: with 4 parts, 6 becomes 3 and -2 becomes
            // 0.
            index = Mathf.Clamp(index, 0, parts.Count - 1);

            if (arrowRight != null)
            {
                // Runs before the same-index check, so the arrow is refreshed on every snap, even
                // one that stays on the current part.
                arrowRight.SetActive((playedParts.IndexOf(parts[index]) >= 0));
            }

            if (index == currentIndex)
            {
                return;
            }

            if (parts != null && parts.Count > index && parts[index] != null)
            {
                // The restart trigger replays the part; currentIndex changes only when a part
                // exists at that index.
                parts[index].SetTrigger("restart");
                currentIndex = index;
            }
        }

        public void OnPlayed(GameObject obj)
        {
            Animator part = obj.GetComponent<Animator>();
            if (part == null)
            {
                return;
            }
            // Only the first report from the part at currentIndex counts: with currentIndex 1, a
            // report from part 0 is ignored.
            if (playedParts.IndexOf(part) < 0 && parts.IndexOf(part) == currentIndex && currentIndex >= 0)
            {
                playedParts.Add(part);
                arrowRight.SetActive(true);
            }
        }

        public void OnStartCPClick()
        {
            if (fadeObject != null)
            {
                fadeObject.SetActive(true);
            }
            // Marks the capture-point schematic as passed, selects the Captured match type, then
            // exits with match type changes locked.
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCapturePointSchematic);
            MatchTypeHandler.CurrentMatchTypeHandler.SetMatchType(MatchType.Captured);
            Client.ScenesManager.ExitToMenuAndLockMatchTypeChanging();
        }

        public void OnStartWDClick()
        {
            TutorialManager.FinishTutorialPart(TutorialType.TutorialGameModeWaterDefenseSchematic);
            MatchTypeHandler.CurrentMatchTypeHandler.SetMatchType(MatchType.WaterDefence);
            Client.ScenesManager.ExitToMenuAndLockMatchTypeChanging();

        }

        public void OnRepeatButtonClick()
        {
            var animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                // Layer -1 and normalized time 0 play the named state from its start, on the first
                // Animator found on this object or its children.
                animator.Play("Tutorial_4_dm", -1, 0f);
            }
        }

        public void ShowFinishButton()
        {
            finishButton.SetActive(true);
        }
    }
}
