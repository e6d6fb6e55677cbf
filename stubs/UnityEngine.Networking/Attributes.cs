// Stand-in for the Unity engine (UnityEngine.Networking attributes): markers that UNET's code generator read; here they only mark.
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Marks a method the client calls on the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
    }

    /// <summary>
    /// Marks a method the server calls on every client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
    }

    /// <summary>
    /// Marks a method the server calls on one client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
        public int channel = 0;
    }
}
