/*
 * Scene-wide tally of traffic per key. Accept adds a size and counts calls, and a reset in
 * LateUpdate lets it count how many frames each key was seen in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrafficStatisticHelper : MonoBehaviour
{
    public float LiveTime { get; private set; }

    public readonly Dictionary<string, RowDataInfo> Rows = new Dictionary<string, RowDataInfo>();

    public static TrafficStatisticHelper Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Accept(string key, float size)
    {
        // Example: Accept("x", 10) twice in one frame and once in the next gives CallFullCount 3,
        // CallCountFrames 2 and Traffic 30.
        var row = Rows.ContainsKey(key) ? Rows[key] : Rows[key] = new RowDataInfo {Name = key};
        row.CallFullCount++;
        row.Traffic += size;

        if (!row.CalledAtFrame)
        {
            row.CalledAtFrame = true;
            row.CallCountFrames++;
        }
    }

    private void Update()
    {
        LiveTime += Time.deltaTime;
    }

    private void LateUpdate()
    {
        foreach (var rowDataInfo in Rows.Values)
        {
            rowDataInfo.CalledAtFrame = false;
        }
    }

    public class RowDataInfo : IComparable<RowDataInfo>
    {
        public string Name;
        public float Traffic;
        public int CallFullCount;
        public int CallCountFrames;
        public bool CalledAtFrame;

        public int CompareTo(RowDataInfo other)
        {
            // Sorts by descending traffic; the difference is truncated to int, so rows less than 1
            // apart compare equal.
            return (int)(other.Traffic - Traffic);
        }
    }
}
