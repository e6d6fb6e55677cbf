/*
 * Converts between byte arrays and objects using one BinaryFormatter that is created on first use
 * and shared by all four methods. The dictionary helpers turn null or empty input into null or an
 * empty array instead of throwing. The generic pair casts whatever graph it reads back to the
 * requested type.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ExitGames.Client.Photon;
using UnityEngine;

public static class BinaryFormatHelper
{
    private static BinaryFormatter binaryFormatter;

    private static BinaryFormatter BinaryFormatter
    {
        get { return binaryFormatter ?? (binaryFormatter = new BinaryFormatter()); }
    }

    public static Dictionary<string, object> FromByteArrayToDictionary(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
            return null;

        MemoryStream stream = new MemoryStream();
        stream.Write(bytes, 0, bytes.Length);
        stream.Position = 0;
        // The 'as' cast returns null rather than throwing when the stored graph is not a
        // Dictionary<string, object>.
        return BinaryFormatter.Deserialize(stream) as Dictionary<string, object>;
    }

    public static byte[] FromDictionaryToByteArray(Dictionary<string, object> parameters)
    {
        if (parameters == null)
            return new byte[0];
        MemoryStream stream = new MemoryStream();
        BinaryFormatter.Serialize(stream, parameters);
        return stream.ToArray();
    }


    public static byte[] Serialize<T>(T element)
    {
        MemoryStream stream = new MemoryStream();
        BinaryFormatter.Serialize(stream, element);
        return stream.ToArray();


    }

    /// <summary>
    /// A graph of any other type also comes back as null through the 'as' cast, which is why T is
    /// limited to reference types.
    /// </summary>
    public static T Deserialize<T>(byte[] bytes) where T : class
    {
        if (bytes == null || bytes.Length == 0)
        {
            Debug.LogError("Binary array are null!");
            return null;
        }
        MemoryStream stream = new MemoryStream();
        stream.Write(bytes, 0, bytes.Length);
        stream.Position = 0;
        return BinaryFormatter.Deserialize(stream) as T;
    }
}
