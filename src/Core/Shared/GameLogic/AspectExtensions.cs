/*
 * Extension helpers for UNet messages and delegates. SafeParseNetworkMessage reads a typed message
 * and turns any exception into a logged error and a null result. Send replies over the connection
 * the message arrived on. The SafeInfoke overloads call an Action of zero to three arguments only
 * when it is not null.
 */
using System;
using UnityEngine.Networking;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic
{
    public static class AspectExtensions
    {
        /// <summary>
        /// Callers must check the result for null, because a malformed message returns null instead
        /// of throwing.
        /// </summary>
        public static T SafeParseNetworkMessage<T>(this NetworkMessage networkMessage)
            where T : MessageBase, new()
        {
            try
            {
                return networkMessage.ReadMessage<T>();
            }
            catch (Exception exception)
            {
                Debug.LogError($"Catch exception while try parse network message: {exception.Message}");
                return null;
            }
        }

        /// <summary>
        /// Uses the incoming message's own connection, so the reply goes back to whoever sent
        /// networkMessage.
        /// </summary>
        public static void Send(this NetworkMessage networkMessage, short msgType, MessageBase msg)
        {
            networkMessage.conn.Send(msgType, msg);
        }

        /// <summary>
        /// A null delegate, for example an event with no subscribers, is skipped instead of raising
        /// NullReferenceException.
        /// </summary>
        public static void SafeInfoke(this Action action)
        {
            if (action == null)
            {
                return;
            }

            action();
        }

        public static void SafeInfoke<T>(this Action<T> action, T obj)
        {
            if (action == null)
            {
                return;
            }

            action(obj);
        }

        public static void SafeInfoke<T, T1>(this Action<T, T1> action, T obj, T1 obj1)
        {
            if (action == null)
            {
                return;
            }

            action(obj, obj1);
        }

        public static void SafeInfoke<T, T1, T2>(this Action<T, T1, T2> action, T obj, T1 obj1, T2 obj2)
        {
            if (action == null)
            {
                return;
            }

            action(obj, obj1, obj2);
        }
    }
}
