using System.Collections.Generic;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.SessionFinisher
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Layout: entry count, then per entry an int key, a string count and that many strings. A
        /// repeated key keeps the last array.
        /// </summary>
        public static Dictionary<int, string[]> DeserializeDictionary(NetworkReader reader)
        {
            var dict = new Dictionary<int, string[]>();
            var cnt = reader.ReadInt32();
            for (var i = 0; i < cnt; i++)
            {
                var val1 = reader.ReadInt32();
                var cnt1 = reader.ReadInt32();
                var arr1 = new string[cnt1];
                for (var j = 0; j < cnt1; j++)
                {
                    arr1[j] = reader.ReadString();
                }
                dict[val1] = arr1;
            }
            return dict;
        }

        /// <summary>
        /// A zero length gives null, not an empty array, so callers must handle null.
        /// </summary>
        public static string[] DeserializeStrings(NetworkReader reader)
        {
            var len = reader.ReadInt32();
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
