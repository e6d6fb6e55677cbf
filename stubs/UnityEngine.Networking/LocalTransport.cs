// Stand-in for the Unity engine (UNET's socket transport): an in-process transport; servers listen on (address, port), clients connect to them, frames are delivered in order once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// The transport of the networking stand-in. Listeners register under an address and port;
    /// every sent frame and every connect attempt is queued and handled on the next frame by a
    /// hidden pump component, in the order it was queued.
    /// </summary>
    internal static class LocalTransport
    {
        private static readonly Dictionary<string, NetworkServerSimple> listeners = new Dictionary<string, NetworkServerSimple>();
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static TransportPump pump;
        private static int nextConnectionId = 1;

        private static string Key(string address, int port)
        {
            if (string.IsNullOrEmpty(address) || address == "localhost")
            {
                address = "127.0.0.1";
            }
            return address + ":" + port;
        }

        internal static bool Listen(string address, int port, NetworkServerSimple server)
        {
            string key = Key(address, port);
            if (listeners.ContainsKey(key))
            {
                return false;
            }
            listeners[key] = server;
            return true;
        }

        internal static void Unlisten(NetworkServerSimple server)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, NetworkServerSimple> pair in listeners)
            {
                if (pair.Value == server)
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (string key in keys)
            {
                listeners.Remove(key);
            }
        }

        internal static NetworkServerSimple Find(string address, int port)
        {
            NetworkServerSimple server;
            listeners.TryGetValue(Key(address, port), out server);
            if (server == null)
            {
                listeners.TryGetValue(Key("0.0.0.0", port), out server);
            }
            return server;
        }

        internal static int NextConnectionId()
        {
            return nextConnectionId++;
        }

        /// <summary>
        /// Queues work for the next frame and makes sure the pump exists.
        /// </summary>
        internal static void Enqueue(Action action)
        {
            pending.Enqueue(action);
            if (pump == null)
            {
                GameObject go = new GameObject("NetworkTransport");
                Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<TransportPump>();
            }
        }

        /// <summary>
        /// Forgets what is queued.
        /// </summary>
        internal static void DropPending()
        {
            pending.Clear();
        }

        /// <summary>
        /// Handles everything queued before this call; what the handlers queue waits a frame.
        /// </summary>
        internal static void Pump()
        {
            int count = pending.Count;
            for (int i = 0; i < count && pending.Count > 0; i++)
            {
                Action action = pending.Dequeue();
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }

    /// <summary>
    /// The hidden component whose Update delivers the transport's queue each frame.
    /// </summary>
    internal class TransportPump : MonoBehaviour
    {
        private void Update()
        {
            LocalTransport.Pump();
        }

        /// <summary>
        /// Destroyed only with the whole world (FrameLoop.Reset): what was still on its way is lost.
        /// </summary>
        private void OnDestroy()
        {
            LocalTransport.DropPending();
        }
    }
}
