// Stand-in for the Unity engine (UnityEngine.Network, the legacy networking class): only its clock.
namespace UnityEngine
{
    /// <summary>
    /// The network clock: seconds of real time since start.
    /// </summary>
    public static class Network
    {
        public static double time
        {
            get { return Time.realtimeSinceStartupAsDouble; }
        }
    }
}
