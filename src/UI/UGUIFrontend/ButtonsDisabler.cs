/*
 * Hides menu buttons according to the player's level and match count. On enable, and after each
 * statistics or read-only data update, every listed button is made active again and then the
 * buttons of one matching rule are hidden. Updates are ignored while any ignored object is active.
 * The handlers on the static events are removed in OnDestroy so that a destroyed component is not
 * called.
 */
using SolleTia.BackEnd;
using System;
using UnityEngine;

namespace UI.UGUIFrontend
{
    public class ButtonsDisabler : MonoBehaviour
    {
        [SerializeField]
        private ButtonDisableValue[] values;
        [SerializeField]
        private GameObject[] allButtons;
        [SerializeField]
        private GameObject[] ignoredObjects;

        private void Awake()
        {
            PlayFabUserInfoCtrl.OnUpdateStatistics += OnUpdateStatistics;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateStatistics;
        }

        void OnDestroy()
        {
            PlayFabUserInfoCtrl.OnUpdateStatistics -= OnUpdateStatistics;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateStatistics;
        }

        void OnUpdateStatistics()
        {
            foreach (var item in ignoredObjects)
            {
                if (item.activeSelf == true)
                {
                    return;
                }
            }

            OnEnable();
        }

        void OnEnable()
        {
            ButtonDisableValue correctValue = null;
            foreach (var value in values)
            {
                // The level must match exactly and the match count must reach the threshold, and
                // when several rules match, the last one in the array wins. For example, at level
                // 3 with 12 matches, a rule of {3, 10} applies and {3, 15} does not.
                if (PlayFabUserInfoCtrl.currentLevel == value.LevelToDisable
                    && PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) >= value.BattlesCount)
                {
                    correctValue = value;
                }
            }
            foreach (var item in allButtons)
            {
                item.SetActive(true);
            }

            if (correctValue != null)
            {
                foreach (var obj in correctValue.ButtonsToDisable)
                {
                    if (obj != null)
                    {
                        obj.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    [Serializable]
    public class ButtonDisableValue
    {
        public string Name;
        public GameObject[] ButtonsToDisable;
        public int LevelToDisable;
        public int BattlesCount;
    }

}
