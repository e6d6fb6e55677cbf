using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace Game.Tests.Match
{
    /// <summary>
    /// What the transport does on the client: hands a reader over what the server wrote, and calls
    /// a ClientRpc through the invoker the generated code registered for its hash.
    /// </summary>
    public static class Transport
    {
        public static NetworkReader Read(Action<NetworkWriter> write)
        {
            var writer = new NetworkWriter();
            write(writer);
            return new NetworkReader(writer);
        }

        /// <summary>
        /// Calls the RPC as the transport does: through the invoker registered for its hash.
        /// </summary>
        public static void Rpc(NetworkBehaviour target, string rpcName, Action<NetworkWriter> args)
        {
            var type = target.GetType();
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            var hashField = type.GetField("kRpc" + rpcName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            var hash = (int)hashField.GetValue(null);
            var table = (System.Collections.IDictionary)typeof(NetworkBehaviour)
                .GetField("rpcInvokers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var entry = (KeyValuePair<Type, NetworkBehaviour.CmdDelegate>)table[hash];
            entry.Value(target, Read(w => args?.Invoke(w)));
        }
    }
}
