/*
 * Polls Unity's internet reachability every updateDelay seconds of real time and shows or hides
 * the disconnected panel in menu, tutorial and finish-board states. The last polled value is
 * served through a static accessor, which falls back to a live read when no instance exists.
 */
using System.Collections;
using UI.UGUI;
using UnityEngine;

public class ReachabilityManager : MonoBehaviour
{
    public float updateDelay = 1.0f;
    private Coroutine updateCoroutine;
    private WaitForSecondsRealtime delay;//for cache coroutine item
    private NetworkReachability reachabilityStatus;
    private bool updateStatus;

    protected static ReachabilityManager This;//current object

    public static NetworkReachability GetNetworkReachability()
    {
        // Without a live instance, before Start or after destroy, this reads
        // Application.internetReachability directly.
        if (This == null)
            return Application.internetReachability;

        return This.reachabilityStatus;
    }

    /// <summary>
    ///On/Off check internetReachability status (Always is ON)
    /// </summary>
    public static void SetUpdateStatus(bool status)
    {
        // Throws a NullReferenceException if no instance has started. Setting false ends the
        // polling loop after its current wait.
        This.updateStatus = status;
    }

    private void Start()
    {
        This = this;
        updateStatus = true;
        // The wait object is built once from updateDelay, so later changes to the field have no
        // effect.
        delay = new WaitForSecondsRealtime(updateDelay);
        reachabilityStatus = Application.internetReachability;
        updateCoroutine = StartCoroutine(UpdateReachabilityStatusCoroutine());
    }

    private IEnumerator UpdateReachabilityStatusCoroutine()
    {
        while (updateStatus)
        {
            yield return delay;
            reachabilityStatus = Application.internetReachability;
            CheckInternetConnectionLockScreen();
        }
    }

    private void OnDestroy()
    {
        if (updateCoroutine != null)
        {
            StopCoroutine(updateCoroutine);
            updateCoroutine = null;
        }
        This = null;
    }

    private void CheckInternetConnectionLockScreen()
    {
        // The panel is driven only in these states; elsewhere its visibility is left as it is. On
        // the finish board it is skipped while the board is closing.
        if (GameState.activeState == GameState.State.InMenu || GameState.activeState == GameState.State.Tutorial_Menu)
        {
            var status = reachabilityStatus == NetworkReachability.NotReachable;
            DisconnectedFrontendPanel.Show(status);
        }

        if (GameState.activeState == GameState.State.Tutorial)
        {
            var status = reachabilityStatus == NetworkReachability.NotReachable;
            DisconnectedFrontendPanel.Show(status);
        }

        if (GameState.activeState == GameState.State.FinisBoard && !GameState.IsFinishBoardClosing)
        {
            var status = reachabilityStatus == NetworkReachability.NotReachable;
            DisconnectedFrontendPanel.Show(status);
        }
    }
}
