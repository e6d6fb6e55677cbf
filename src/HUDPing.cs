/*
 * Every 0.3 s, while connected, reads the network client's round-trip time and records it in a
 * static list used for average and maximum queries. It writes the value to this object's Text. The
 * text is recolored only when the value falls into a different band: below 200, below 400, or
 * above. Bands map to pingColors by enum order.
 */
using Core;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

public class HUDPing : MonoBehaviour
{
    private const float UpdateDelayValue = 0.3f;

    private static List<float> ping;
    private Text selfText;

    /// <summary>
    /// Needs at least three entries, indexed in the order Good, Normal, Bad.
    /// </summary>
    [SerializeField]
    private Color[] pingColors;

    private PingGroup lastGroup;

    private float updateDelay;

    private enum PingGroup
    {
        Good,
        Normal,
        Bad
    }

    /// <summary>
    /// Throws on an empty list, e.g. before the first connected reading. Every Awake replaces the
    /// list.
    /// </summary>
    public static float GetAvgPing()
    {
        return ping.Average();
    }

    public static float MaxPing()
    {
        return ping.Max();
    }

    private void Awake()
    {
        this.selfText = this.GetComponent<Text>();
        // lastGroup defaults to Good, so the text starts in pingColors[0].
        this.selfText.color = this.pingColors[(int)this.lastGroup];
        this.updateDelay = UpdateDelayValue;
        ping = new List<float>();
    }

    private void Update()
    {
        this.updateDelay -= Time.deltaTime;
        if (this.updateDelay > 0)
        {
            return;
        }

        // The delay is reset before the connection checks, so a missing client is also checked
        // only every 0.3 s.
        this.updateDelay = UpdateDelayValue;
        if (Client.UnityNetworkController?.CustomNetworkManager.client == null)
        {
            return;
        }
        if (Client.UnityNetworkController.IsConnected)
        {
            var currentPing = Client.UnityNetworkController.CustomNetworkManager.client.GetRTT();
            ping.Add(currentPing);
            this.selfText.text = string.Format("Ping {0}", currentPing);

            var currentGroup = this.GetPingGroup(currentPing);
            if (currentGroup != this.lastGroup)
            {
                this.lastGroup = currentGroup;
                this.selfText.color = this.pingColors[(int)this.lastGroup];
            }
        }
    }

    /// <summary>
    /// 150 gives Good, 200 gives Normal, and 400 gives Bad.
    /// </summary>
    private PingGroup GetPingGroup(int pingValue)
    {
        if (pingValue < 200)
        {
            return PingGroup.Good;
        }

        if (pingValue < 400)
        {
            return PingGroup.Normal;
        }

        return PingGroup.Bad;
    }
}
