/*
 * Each frame, subtracts elapsed time from a check timer and calls RecalculatePoints whenever the
 * timer is below zero; Start also launches a short coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using UnityEngine;

public class WaypointsController : MonoBehaviour
{
    private int teamId;
    [SerializeField] private GameObject waysPathObject;
    [SerializeField] private List<GameObject> pointsWays;
    [SerializeField] private GameObject[] spawnWays;
    [SerializeField] private int maxPlayerLevel = 0;
    private int currentPointIndex;
    private int lastCapturedPoint;
    private int iterator;
    [SerializeField] private Color[] colors;
    public GameObject pointForChange;

    /// <summary>
    /// Starts at float.MaxValue, so the countdown won't reach zero unless something assigns a
    /// smaller value.
    /// </summary>
    private float lastPointCheckTime = float.MaxValue;
    private float pointCheckDelay = 1f;

    public int maxPointIndex = 1;
    public bool stopStartPoint = true;


    [UsedImplicitly]
    void Start()
    {
        StartCoroutine(WaitingPlayerDataCoroutine());
    }

    IEnumerator WaitingPlayerDataCoroutine()
    {
        Debug.LogError("REMOVED");
        // The coroutine waits 0.1 s and then finishes.
        yield return new WaitForSeconds(0.1f);
    }

    void Update()
    {
        // Uses scaled delta time, so the timer pauses when Time.timeScale is 0.
        lastPointCheckTime -= Time.deltaTime;
        if (lastPointCheckTime < 0f)
            RecalculatePoints();
    }

    void RecalculatePoints()
    {
        Debug.LogError("REMOVED");
    }

    [UsedImplicitlyAttribute]
    void RefreshWaypoints()
    {
        Debug.LogError("REMOVED");
    }
}
