/*
 * Colors the capture-point icons of the results map by owner after triggering the map's Show
 * animation.
 */
using static Core.Client;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    [RequireComponent(typeof(Animator))]
    public class GameResultsMapHandler : MonoBehaviour
    {
        #region Animator parameters

        private static int ANIMATOR_SHOW = Animator.StringToHash("Show");

        #endregion
        
        [SerializeField] private Image[] capturePointImages;

        [SerializeField]
        private Color colorNeutral;
        [SerializeField]
        private Color colorT0;
        [SerializeField]
        private Color colorT1;
        
        public void Show()
        {
            GetComponent<Animator>().SetTrigger(ANIMATOR_SHOW);
            ColorizePoints();
        }
        
        public void ColorizePoints()
        {
            // The i-th point aspect colors the i-th image, so capturePointImages needs at least as
            // many entries as there are points, in the same order.
            int i = 0;

            foreach (CapturablePointAspect aspect in Game.Data.ModeData.CapturablePointsAspects)
            {
                // Captured points owned by Team0 take colorT0 and those owned by any other real
                // team take colorT1; uncaptured, Neutral or NotSetted points take colorNeutral.
                Color pointColor = aspect.IsCaptured && !aspect.PointTeam.Equals(Core.Team.Neutral)
                                      && !aspect.PointTeam.Equals(Core.Team.NotSetted)
                    ? (aspect.PointTeam.Equals(Core.Team.Team0) ? colorT0 : colorT1)
                    : colorNeutral;
                
                capturePointImages[i].color = pointColor;

                i++;
            }
        }
    }
}
