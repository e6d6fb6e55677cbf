/*
 * Shows the match clock in two text labels, refreshed by a coroutine started on enable rather than
 * every frame. Each pass reads the game time from the mode's time controller and, on a countdown,
 * turns it into remaining time. It then picks one of two displays: the plain "mm : ss" display,
 * or, for the last nine seconds of a countdown, a single animated seconds label with a tick sound.
 * After the animated count shows zero, the clock switches for good to an overtime display that
 * counts up past the mode's length. The first animated second also runs a check that reports the
 * team about to lose in capture-point modes.
 */
using System.Collections;
using System.Linq;
using Core;
using Core.Shared.GameLogic.GameModes;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class TimerVisualController : MonoBehaviour
    {
        protected Text secondLabelText;
        protected Text minutesLabelText;
        [SerializeField]
        private Text animatedSecondsText;
        private Animator animatedSecondTextAnimator;
        private AudioSource tickSource;
        protected bool disabled = true;
        private bool isOverTimed;
        private string oneDigitSecondsSeparator = " : 0";
        private string twoDigitSecondsSeparator = " : ";
        private float gameTime;
        private int minutes;
        private int seconds;
        /// <summary>
        /// Holds the second last shown by the animated label; it starts away from zero so the first
        /// animated call does not jump straight to overtime.
        /// </summary>
        private float lastSeconds = 999.0f;
        private float lastGameTime;
        private float timeDifference = 0.0f;
        Core.Shared.GameLogic.TimeController timeController;
        private bool isShowedLoosedInfo;

        [JetBrains.Annotations.UsedImplicitly]
        private void OnEnable()
        {
            timeController = Core.Client.Game.Data.ModeData.TimeController;
            minutesLabelText = GetComponent<Text>();
            // The minutes label is this object's Text and the seconds label is the first child's
            // Text, so the hierarchy must keep that order.
            secondLabelText = transform.GetChild(0).GetComponent<Text>();
            if (animatedSecondsText != null)
            {
                animatedSecondTextAnimator = animatedSecondsText.gameObject.GetComponent<Animator>();
                tickSource = animatedSecondsText.gameObject.GetComponent<AudioSource>();
            }
            StartCoroutine(TimerUpdateEnumerator());
        }

        private IEnumerator TimerUpdateEnumerator()
        {
            lastGameTime = timeController.InGameTime.TotalGameTime;
            while (true)
            {
                gameTime = timeController.InGameTime.TotalGameTime;
                // The wait before the next pass comes from how far the clock moved. No movement
                // gives a zero wait, so the check runs again soon. Otherwise the wait is 2 minus
                // the step, capped at 1. For a step of 1.2 the wait is 0.8, and for a step of 0.5
                // it is 1.5, capped to 1.
                timeDifference = gameTime - lastGameTime;
                if (timeDifference != 0.0f)
                {
                    timeDifference = 2.0f - timeDifference;
                }

                if (timeDifference > 1.0f)
                {
                    timeDifference = 1.0f;
                }
                lastGameTime = gameTime;
                if (timeController.InGameTime.TimeType == Core.Shared.GameLogic.TimeType.Decreasing)
                {
                    // Remaining time is the mode length minus elapsed time, floored at 0 so an
                    // overrun never shows negative values.
                    gameTime = Mathf.Clamp(Core.Client.Game.Data.ModeData.GameTimeLength - gameTime, 0, float.MaxValue);
                }
                // For example, 125.7 seconds gives minutes 2 and seconds 5.
                minutes = Mathf.FloorToInt(gameTime / 60f);
                seconds = (int)gameTime % 60;
                // The plain display is used for counting-up clocks, for more than 9 seconds left,
                // or when no animated label is assigned. Only 0 to 9 seconds left on a countdown
                // reach the animated branch.
                if (Core.Client.Game.Data.ModeData.TimeController.InGameTime.TimeType == Core.Shared.GameLogic.TimeType.Increasing || seconds + minutes * 60 > 9 || animatedSecondsText == null)
                {
                    OrdinaryOutput(minutes, seconds);
                }
                else
                {
                    if (isOverTimed)
                    {
                        OvertimedOutput();
                    }
                    else
                    {
                        if(!isShowedLoosedInfo)
                        {
                            ShowLoosedInfo();
                        }
                        AnimatedOutput(seconds);
                    }
                }
                yield return new WaitForSeconds(timeDifference);
            }
        }

        /// <summary>
        /// Runs once per enable cycle of the flag and acts only in capture-point modes. With 3
        /// points held by Team0 and 1 by Team1, Team1 is reported as going to lose. On a tie
        /// nothing is reported.
        /// </summary>
        private void ShowLoosedInfo()
        {
            isShowedLoosedInfo = true;
            var capturedPointsMode = Core.Client.Game.Data.ModeData as CapturedPointsMode;
            if(capturedPointsMode != null)
            {
                var blueCapturedPoints = Core.Client.Game.Data.ModeData.CapturablePointsAspects.Count(p => p.IsCaptured && p.PointTeam == Team.Team0);
                var redCapturedPoints = Core.Client.Game.Data.ModeData.CapturablePointsAspects.Count(p => p.IsCaptured && p.PointTeam == Team.Team1);
                if (blueCapturedPoints != redCapturedPoints)
                {
                    Core.Client.Game.Data.ModeData.SessionFinisher.OnTeamGoingToLoose((blueCapturedPoints > redCapturedPoints ? Team.Team1 : Team.Team0));
                }
            }
        }

        private void OvertimedOutput()
        {
            // Once the game is in its finish state, both labels are hidden and no overtime text is
            // written.
            if (Core.Client.StatusManager.IsInFinishGameState()) 
            {
                minutesLabelText.enabled = false;
                secondLabelText.enabled = false;
                return; 
            }
            // Overtime is the elapsed time beyond the mode length, shown with a localized prefix
            // in front of the minutes.
            gameTime = timeController.InGameTime.TotalGameTime - Core.Client.Game.Data.ModeData.GameTimeLength;
            minutes = Mathf.FloorToInt(gameTime / 60f);
            seconds = (int)gameTime % 60;
            OrdinaryOutput(minutes, seconds, global::UI.UGUI.Localization.Get("ingame_timer_overtime", true) + " ");
        }

        private void OrdinaryOutput(int newMinutes, int newSeconds, string overtimeText = "")
        {
            minutesLabelText.text = string.Format("{0}{1} ", overtimeText, GetFormattedString(newMinutes));
            secondLabelText.text = string.Format(": {0}", GetFormattedString(newSeconds));
        }

        private string GetFormattedString(int value)
        {
            // Pads one-digit values, so 5 becomes "05" and 12 stays "12".
            return value < 10 ? string.Format("0{0}", value) : value.ToString();
        }

        private void AnimatedOutput(int seconds)
        {
            // This compares against the previous call's second, because the value is stored only
            // at the end. Zero is therefore shown for one pass before the labels come back and
            // overtime starts.
            if (lastSeconds == 0)
            {
                minutesLabelText.enabled = true;
                secondLabelText.enabled = true;
                animatedSecondsText.gameObject.SetActive(false);
                OvertimedOutput();
                isOverTimed = true;
                return;
            }
            minutesLabelText.enabled = false;
            secondLabelText.enabled = false;
            animatedSecondsText.gameObject.SetActive(true);
            animatedSecondsText.text = seconds.ToString();
            animatedSecondTextAnimator.enabled = true;
            // Restarts the "Show" animation from its first frame and replays the tick on every
            // call.
            animatedSecondTextAnimator.Play("Show", -1, 0);
            tickSource.enabled = true;
            tickSource.Play();
            lastSeconds = seconds;
        }
    }
}
