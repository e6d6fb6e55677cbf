/*
 * Lets the room master pick the match type by swiping a scroll-snap control. Each page object maps
 * to a match type through matchTypeInfo. The chosen type is stored in the static SelectedMatchType
 * and broadcast through OnSelectNewMatchType. Enabling the object re-reads the current page;
 * disabling it resets the selection to null.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UI.UGUI
{
    public class MatchTypeUISelector : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly]
        private ScrollSnapBase scrollSnap;

        [SerializeField] [Header("Options")] [UsedImplicitly]
        private List<MatchTypeInfo> matchTypeInfo = new List<MatchTypeInfo>();

        /// <summary>
        /// A null value means no type is selected, which is sent whenever the selector is disabled.
        /// </summary>
        public static event Action<Core.Matchmaking.MatchType?> OnSelectNewMatchType;

        public static Core.Matchmaking.MatchType? SelectedMatchType { get; private set; }

        private static readonly int ANIMATOR_SHOW = Animator.StringToHash("show");

        private Animator animator;

        /// <summary>
        /// The last requested visibility, so repeated Show calls with the same value are no-ops.
        /// </summary>
        private bool showed;

        public void Show(bool value)
        {
            // Non-masters can neither show nor hide the selector through this method.
            if (!MatchRoomController.IsMasterOfRoom)
            {
                return;
            }
            
            if (showed == value)
            {
                return;
            }
            showed = value;
            
            // Awake has not run yet if the object has never been active, so the animator is
            // fetched here directly.
            if (animator == null)
            {
                Awake();
            }
            
            gameObject.SetActive(value);
            if (value)
            {
                OnSelectionChangeEnd(scrollSnap.CurrentPage);
            }
        }
        
        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            OnSelectionChangeEnd(scrollSnap.CurrentPage);
        }

        private void OnDisable()
        {
            SetNewMatchType(null);
        }

        public void OnSelectionChangeStart()
        {
        }

        /// <summary>
        /// Maps the page index to its child object and then to a match type. Every matching entry
        /// calls SetNewMatchType, so with duplicates the last one wins; no match leaves the
        /// selection unchanged.
        /// </summary>
        public void OnSelectionChangeEnd(int page)
        {
            var pageObject = scrollSnap.ChildObjects[page];

            foreach (var info in matchTypeInfo)
            {
                if (info.page == pageObject)
                {
                    SetNewMatchType(info.MatchType);
                }
            }
        }

        private void SetNewMatchType(Core.Matchmaking.MatchType? matchType)
        {
            SelectedMatchType = matchType;
            OnSelectNewMatchType?.Invoke(matchType);
        }
    }
}
