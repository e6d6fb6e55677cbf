/*
 * Reads the two collection shapes used in match results. Each starts with a 32-bit count followed
 * by its entries.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.SessionFinisher
{
    public static class SerializationHelper
    {
        public static Dictionary<int, string[]> DeserializeDictionary(NetworkReader reader)
        {
            var dict = new Dictionary<int, string[]>();
            var cnt = reader.ReadInt32();
            for (var i = 0; i < cnt; i++)
            {
                var key = reader.ReadInt32();
                var stringCount = reader.ReadInt32();
                var strings = new string[stringCount];
                for (var j = 0; j < stringCount; j++)
                {
                    strings[j] = reader.ReadString();
                }
                // The indexer is used, so a repeated key silently replaces the earlier array.
                dict[key] = strings;
            }
            return dict;
        }

        public static string[] DeserializeStrings(NetworkReader reader)
        {
            var len = reader.ReadInt32();
            // A length of 0 yields null, not an empty array, and GetAdditionalGrantedItems passes
            // that null on to its callers.
            if (len == 0)
            {
                return null;
            }
            var res = new string[len];
            for (var i = 0; i < len; i++)
            {
                res[i] = reader.ReadString();
            }
            return res;
        }
    }
}
