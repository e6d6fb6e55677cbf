/*
 * Shows the water level of both teams in the water defence mode. The local team's bar, count and
 * missed-unit row are on the left, and the other team's are on the right. Awake colours the bars,
 * subscribes to the mode's water tick controller and draws the initial state; OnDestroy removes
 * the same two handlers. Water count changes refresh everything with the tick animation, and
 * modifier count changes refresh without it. Both paths funnel into UpdateWaterLevelInformation
 * once per team.
 */
using Assets.Scripts.UI.Common;
using Core;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.WaterDefence;
using JetBrains.Annotations;
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIWaterProgress : MonoBehaviour
    {
        [SerializeField]
        private Image leftProgressBar;
        [SerializeField]
        private Image rightProgressBar;

        [SerializeField, FormerlySerializedAs("blueCount")]
        private Text leftCount;
        [SerializeField, FormerlySerializedAs("orangeCount")]
        private Text rightCount;

        public UIWaterTickController allyTickController;
        public UIWaterTickController enemyesTickController;

        public UIMissedUnits allyMissedUnits;
        public UIMissedUnits enemyesMissedUnits;

        [SerializeField]
        private Color team1Color = Color.blue;
        [SerializeField]
        private Color team2Color = Color.yellow;

        protected void Awake()
        {
            // Left is the local team's side: a Team0 player gets team1Color on the left and
            // team2Color on the right, and anyone else gets the reverse.
            var ourTeam = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            var leftColor = ourTeam == Team.Team0 ? team1Color : team2Color;
            var rightColor = ourTeam == Team.Team0 ? team2Color : team1Color;

            leftProgressBar.color = leftColor;
            rightProgressBar.color = rightColor;

            // The cast requires the current mode data to be a WaterDefenceMode. The handlers are
            // attached before the first draw.
            var waterTicksController = ((WaterDefenceMode)Core.Client.Game.Data.ModeData).WaterTicksController;
            waterTicksController.OnWaterCountChanged += UpdateWaterInformation;
            waterTicksController.OnModificatorsCountChanged += UpdateModificatorsCount;

            UpdateWaterInformation(waterTicksController, true);

            // Passes the two bars' positions to the image manager as destinations for water
            // images.
            UIBattleManager.Instance.ImageManager.SetWaterImagesDestinations(leftProgressBar.rectTransform.position, rightProgressBar.rectTransform.position);

            // Both tick controllers get the tick length and base loss per tick from the same
            // controller.
            allyTickController.Initialize(waterTicksController.WaterTickTime, waterTicksController.BaseWaterLossPerTick);
            enemyesTickController.Initialize(waterTicksController.WaterTickTime, waterTicksController.BaseWaterLossPerTick);
        }

        private void UpdateWaterInformation(WaterTicksController waterTicksController, bool showAnimation)
        {
            foreach (var element in waterTicksController.TeamWaters)
            {
                UpdateWaterLevelInformation(waterTicksController, element.Key, element.Value, showAnimation);
            }
        }

        private void UpdateModificatorsCount(WaterTicksController waterTicksController)
        {
            foreach (var element in waterTicksController.TeamWaters)
            {
                UpdateWaterLevelInformation(waterTicksController, element.Key, element.Value, false);
            }
        }

        /// <summary>
        /// Unsubscribing here stops the controller from calling handlers on a destroyed component.
        /// ModeData must still be a WaterDefenceMode at this point.
        /// </summary>
        protected void OnDestroy()
        {
            var waterTicksController = ((WaterDefenceMode)Core.Client.Game.Data.ModeData).WaterTicksController;
            waterTicksController.OnWaterCountChanged -= UpdateWaterInformation;
            waterTicksController.OnModificatorsCountChanged -= UpdateModificatorsCount;
        }

        /// <summary>
        /// Routes by team: the local team writes to the left widgets and every other team to the
        /// right ones. With more than two teams, the right side shows the last team iterated.
        /// </summary>
        private void UpdateWaterLevelInformation(WaterTicksController waterTickController, Team elementTeam, TeamWaterElement teamWaterElement, bool showAnimation)
        {
            // This team's loss per tick, computed by its water element from the base loss and used
            // for the tick text.
            int substractValue = teamWaterElement.CalculateSubstractValue(waterTickController.BaseWaterLossPerTick);
            if (elementTeam == Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team)
            {
                // Float division keeps the fraction, so 750 of 1000 gives 0.75. Counts above the
                // base or below zero clamp to 1 or 0.
                leftProgressBar.fillAmount = Mathf.Clamp01(teamWaterElement.WaterCount / ((float)waterTickController.BaseWaterCount));
                leftCount.text = teamWaterElement.WaterCount.ToString();

                // The missed-units row tracks the number of loss modifiers, adding or removing
                // icons to match.
                allyMissedUnits.ChangeUnitsCounts(teamWaterElement.LossModificators.Count, true);

                // With animation, the tick progress restarts with the tick time and the loss is
                // shown animated; without it, only the loss text changes.
                if (showAnimation)
                {
                    allyTickController.SetTickProgress(waterTickController.WaterTickTime);
                    allyTickController.SetAnimatedText(substractValue);
                }
                else
                {
                    allyTickController.UpdateDecreaseWaterCountText(substractValue);
                }
            }
            else
            {
                rightProgressBar.fillAmount = Mathf.Clamp01(teamWaterElement.WaterCount / ((float)waterTickController.BaseWaterCount));
                rightCount.text = teamWaterElement.WaterCount.ToString();

                enemyesMissedUnits.ChangeUnitsCounts(teamWaterElement.LossModificators.Count, false);

                if (showAnimation)
                {
                    enemyesTickController.SetTickProgress(waterTickController.WaterTickTime);
                    enemyesTickController.SetAnimatedText(substractValue);
                }
                else
                {
                    enemyesTickController.UpdateDecreaseWaterCountText(substractValue);
                }
            }
        }
    }
}
