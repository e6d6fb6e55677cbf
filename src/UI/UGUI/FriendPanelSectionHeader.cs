using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Header of one friends section (invites, friends or muted) with its rows below it. Tapping
    /// the header folds or unfolds the rows; tapping a row chooses that entry. The sections stack
    /// one under another, each placed right after the one before it.
    /// </summary>
    public class FriendPanelSectionHeader : MonoBehaviour
    {
        public static Action<FriendUnit> onChooseDelegate;
        public static Action onClickSectionDelegate;

        [SerializeField]
        private FriendUnit friendUnitPrefab;

        [SerializeField]
        private GameObject unitsContainer;

        [SerializeField]
        private Text countLabel;

        [SerializeField]
        private GameObject expandedMark;

        [SerializeField]
        private float headerHeight = 80f;

        [SerializeField]
        private float unitHeight = 80f;

        private readonly List<FriendUnit> units = new List<FriendUnit>();
        private int shownCount;
        private bool expanded = true;

        /// <summary>
        /// Header plus the rows when unfolded.
        /// </summary>
        public float Height
        {
            get { return headerHeight + (expanded ? shownCount * unitHeight : 0f); }
        }

        /// <summary>
        /// A new row for each data entry, as FriendUnit expects: a row starts its entry in its first
        /// state, so one left waiting for an answer to an earlier request is not handed the next.
        /// </summary>
        public void InitializeWithData(List<FriendsPanel.FriendUnitData> data)
        {
            foreach (var oldUnit in units)
            {
                Destroy(oldUnit.gameObject);
            }
            units.Clear();

            shownCount = data.Count;
            foreach (var entry in data)
            {
                var unitObject = UIHelper.AddChild(unitsContainer, friendUnitPrefab.gameObject);
                var unit = unitObject.GetComponent<FriendUnit>();
                var button = unitObject.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(() => onChooseDelegate?.Invoke(unit));
                }
                units.Add(unit);
                unit.SetFriendUnitData(entry);
            }

            countLabel.text = data.Count.ToString();
            ShowExpanded();
        }

        public void ToggleDeleteMode()
        {
            for (int i = 0; i < shownCount; i++)
            {
                units[i].ToggleDeleteMode();
            }
        }

        /// <summary>
        /// Null puts the section at the top.
        /// </summary>
        public void RepositionWithPreviousSection(FriendPanelSectionHeader previous)
        {
            var rectTransform = (RectTransform)transform;
            float y = 0f;
            if (previous != null)
            {
                var previousTransform = (RectTransform)previous.transform;
                y = previousTransform.anchoredPosition.y - previous.Height;
            }
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
        }

        /// <summary>
        /// Set on the header's button.
        /// </summary>
        public void OnClickSection()
        {
            expanded = !expanded;
            ShowExpanded();
            onClickSectionDelegate?.Invoke();
        }

        private void ShowExpanded()
        {
            unitsContainer.SetActive(expanded);
            expandedMark.SetActive(expanded);
        }
    }
}
