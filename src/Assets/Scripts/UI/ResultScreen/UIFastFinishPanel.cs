/*
 * Shows a request panel with a countdown and a separate result panel for a fast-finish vote, and
 * hides them when the player answers or a timer runs out. ShowFastFinishPanel activates the
 * request panel, and ConfigureTimerLabel records the timeout and start time that
 * UpdateTimerLabelCoroutine and UpdateTimerLabel read. Confirm, decline and StopRequestTimer all
 * close the request panel and stop the coroutine held in requestTimerCoroutine.
 * WaitForCloseFastFinishResults closes the result panel through OnFastFinishResultClose after
 * showVoteResultTimeout seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIFastFinishPanel : MonoBehaviour
  {
    [SerializeField]
    private GameObject fastFinishPanel;

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text timerLabel;

    [SerializeField]
    private GameObject fastFinishResultPanel;

    [SerializeField]
    private Text fastFinishResultLabel;

    [SerializeField]
    private float showVoteResultTimeout = 5.0f;

    private float fastFinishRequestTimeout;
    private float fastFinishRequestTime;

    /// <summary>
    /// Handles to running coroutines. Null means none is running, which lets each stop path be
    /// called more than once without error.
    /// </summary>
    private Coroutine requestTimerCoroutine;
    private Coroutine showResultTimerCoroutine;

    public void OnFastFinishConfirmed()
    {
      fastFinishPanel.SetActive(false);
      if (requestTimerCoroutine != null)
      {
        StopCoroutine(requestTimerCoroutine);
        requestTimerCoroutine = null;
      }
      Core.Debug.LogError("REMOVEDDD");
    }

    public void OnFastFinishDeclined()
    {
      fastFinishPanel.SetActive(false);
      if (requestTimerCoroutine != null)
      {
        StopCoroutine(requestTimerCoroutine);
        requestTimerCoroutine = null;
      }
      Core.Debug.LogError("REMOVEDDD");
    }

    public void OnFastFinishResultClose()
    {
      fastFinishResultPanel.SetActive(false);
      if (showResultTimerCoroutine != null)
      {
        StopCoroutine(showResultTimerCoroutine);
        showResultTimerCoroutine = null;
      }
    }

    public void ShowFastFinishPanel(string playePlayFabId, float timeout)
    {
      fastFinishPanel.SetActive(true);
      ConfigureTitleLabel(playePlayFabId);
      ConfigureTimerLabel(timeout);
    }

    public void ShowFastFinishResultPanel(bool fastFinishConfirmed, int teamId)
    {
      Core.Debug.LogError("REMOVEDDD");
    }

    private void ConfigureVoteResultLabel(bool fastFinishConfirmed, int teamId)
    {
      Core.Debug.LogError("REMOVEDDD");
    }

    private void ConfigureTitleLabel(string playePlayFabId)
    {
      Core.Debug.LogError("REMOVEDDD");
    }

    private void ConfigureTimerLabel(float timeout)
    {
      this.fastFinishRequestTimeout = timeout;
      // Time.time is scaled game time, so the countdown slows or stops together with
      // Time.timeScale.
      this.fastFinishRequestTime = Time.time;
      Core.Debug.LogError("REMOVEDDD");
    }

    private IEnumerator UpdateTimerLabelCoroutine()
    {
      UpdateTimerLabel();
      // The label is refreshed once a second until timeout seconds have passed since
      // fastFinishRequestTime. StopRequestTimer then closes the request as declined.
      while (Time.time - fastFinishRequestTime < fastFinishRequestTimeout)
      {
        UpdateTimerLabel();
        yield return new WaitForSeconds(1);
      }
      StopRequestTimer();
    }

    private IEnumerator WaitForCloseFastFinishResults()
    {
      yield return new WaitForSeconds(showVoteResultTimeout);
      OnFastFinishResultClose();
    }

    private void UpdateTimerLabel()
    {
      // Remaining seconds are rounded, then split into minutes and seconds. For example, 75.4
      // seconds left rounds to 75 and shows "01 : 15".
      var seconds = Mathf.Round(fastFinishRequestTimeout - (Time.time - fastFinishRequestTime));
      var minutesLeft = Mathf.Floor(seconds / 60).ToString("00");
      var secondsLeft = Mathf.Round(seconds % 60).ToString("00");

      timerLabel.text = minutesLeft + " : " + secondsLeft;
    }

    private void StopRequestTimer()
    {
      // Only a running timer leads on to OnFastFinishDeclined. That method's own null check then
      // finds the handle already cleared.
      if (requestTimerCoroutine != null)
      {
        StopCoroutine(requestTimerCoroutine);
        requestTimerCoroutine = null;
        OnFastFinishDeclined();
      }
    }
  }
}
