/*
 * Sends the inspector-set eventName as a GameAnalytics design event whenever OnClickDelegat runs,
 * and sends nothing while the name is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StatisticUIHandler : MonoBehaviour
{
    public string eventName;

    // Use this for initialization
    void Start()
    {
    }

    private void OnClickDelegat()
    {
        if (string.IsNullOrEmpty(eventName))
        {
            return;
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
    }
}
