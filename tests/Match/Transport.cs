using System;
using System.Reflection;
using UnityEngine.Networking;

namespace Game.Tests.Match
{
    /// <summary>
    /// What the server sends: a reader over what it wrote, and an RPC message for a call of a
    /// [ClientRpc] or [TargetRpc] method of a spawned object.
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
        /// Sends the RPC as the server does: the method's hash (the kRpc or kTargetRpc constant the
        /// server compiles in), the object's net id and the arguments.
        /// </summary>
        public static void Rpc(NetworkBehaviour target, string rpcName, Action<NetworkWriter> args)
        {
            FieldInfo hashField = null;
            for (var type = target.GetType(); hashField == null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
                hashField = type.GetField("kRpc" + rpcName, flags) ?? type.GetField("kTargetRpc" + rpcName, flags);
            }
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.Rpc);
            writer.WritePackedUInt32((uint)(int)hashField.GetValue(null));
            writer.Write(target.netId);
            args?.Invoke(writer);
            MatchWorld.Send(writer);
        }
    }
}
