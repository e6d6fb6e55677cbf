// Stand-in for the Photon client library (ExitGames.Client.Photon): the protocol and log-level enums and Hashtable.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Transport a Photon peer connects with. The in-process stand-in accepts every value.
    /// </summary>
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
    }

    /// <summary>
    /// Level of a message passed to a listener's DebugReturn.
    /// </summary>
    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
    }

    /// <summary>
    /// Photon's Hashtable: a dictionary of objects whose indexer reads null for a missing key.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}
