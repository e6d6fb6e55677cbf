/*
 * Shows one result screen tab. Selection scales the tab and switches its text and background
 * colors, and its title is a localized string chosen by tab type. Pressing the tab only reports it
 * through onTabPressedDelegate and leaves selection to the listener.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class FinishboardTabHandler : MonoBehaviour
    {
        [SerializeField]
        [Header("UI elements")]
        protected Image     backgroundImage;

        [SerializeField]
        protected Text      tabNameText;

        [SerializeField]
        [Header("UI scale settings")]
        protected float selectedScale = 1f;

        [SerializeField]
        protected float nonSelectedScale = 0.7f;

        [SerializeField]
        [Header("UI color settings")]
        protected Color backgroundSelectedColor;

        [SerializeField]
        protected Color backgroundNonSelectedColor;

        [SerializeField]
        protected Color fontSelectedColor;

        [SerializeField]
        protected Color fontNonSelectedColor;

        [SerializeField]
        [Header("Internal state")]
        protected FinishBoardTabType                   tabType;

        /// <summary>
        /// Changed only through SetSelectedState, so scale and colors always match the flag.
        /// </summary>
        protected bool selected;

        public OnTabPressed                         onTabPressedDelegate;

        public bool Selected
        {
            get { return selected; }
            set { SetSelectedState(value); }
        }

        /// <summary>
        /// Starts unselected, titled for the serialized tab type.
        /// </summary>
        private void Awake()
        {
            SetSelectedState(false);
            ConfigureTabTitle(tabType);
        }

        public FinishBoardTabType GetTabType()
        {
            return tabType;
        }

        /// <summary>
        /// Replaces the serialized type and retitles the tab.
        /// </summary>
        public void InitializeWithTabType(FinishBoardTabType type)
        {
            tabType = type;
            ConfigureTabTitle(type);
        }

        public void SetSelectedState(bool selected)
        {
            this.selected       = selected;

            // Only x and y change; the z scale is kept.
            var scaleVector = transform.localScale;
            scaleVector.x = this.selected ? selectedScale : nonSelectedScale;
            scaleVector.y = this.selected ? selectedScale : nonSelectedScale;

            transform.localScale = scaleVector;
            tabNameText.color    = this.selected ? fontSelectedColor : fontNonSelectedColor;
            backgroundImage.color= this.selected ? backgroundSelectedColor : backgroundNonSelectedColor;
        }

        /// <summary>
        /// Does nothing without a listener and does not change the selection itself.
        /// </summary>
        public void OnTabPressed()
        {
            if (onTabPressedDelegate != null)
            {
                onTabPressedDelegate(this);
            }
        }

        private void ConfigureTabTitle(FinishBoardTabType tabType)
        {
            switch(tabType)
            {
                case FinishBoardTabType.GameResultsTab:
                    tabNameText.text = Localization.Get("finishboard_bonustype_match", true);
                    break;
                case FinishBoardTabType.GameStatisticsTab:
                    tabNameText.text = Localization.Get("finishboard_stats_stats", true);
                    break;
                case FinishBoardTabType.PlayerProgressTab:
                    tabNameText.text = Localization.Get("finishboard_stats_progress", true);
                    break;
                case FinishBoardTabType.PlayerRankingTab:
                    tabNameText.text = Localization.Get("statistics_screen_rank_label", true);
                    break;
                // Types not listed above get an empty title.
                default:
                    tabNameText.text = string.Empty;
                    break;
            }
        }
    }
}
