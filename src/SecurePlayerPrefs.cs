using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Secure player prefs.
/// Provides ability to store encrypted values
/// In current implementation key generates MD5 sum
/// See https://en.wikipedia.org/wiki/MD5
/// </summary>
public static class SecurePlayerPrefs
{
    /// <summary>
    /// The key name is stored as its MD5 hex and the value as DES output with a per-call IV, so
    /// saving the same value twice stores different strings.
    /// </summary>
    public static void SetString(string key, string value, string password)
    {
        var des = new DESEncryption();
        var newKey = GenerateMD5(key);
        string cipherText = des.Encrypt(value, password);
        PlayerPrefs.SetString(newKey, cipherText);
    }

    public static string GetString(string key, string password)
    {
        string newKey = GenerateMD5(key);
        if (PlayerPrefs.HasKey(newKey))
        {
            var des = new DESEncryption();
            var cipherText = PlayerPrefs.GetString(newKey);
            string clearText;
            // On a wrong password or corrupt data the result is empty, the same as a stored empty
            // value.
            des.TryDecrypt(cipherText, password, out clearText);
            return clearText;
        }
        return String.Empty;
    }

    /// <summary>
    /// The default is used only when the key is absent; a present key that fails to decrypt returns
    /// an empty string.
    /// </summary>
    public static string GetString(string key, string defaultValue, string password)
    {
        if (HasKey(key))
        {
            return GetString(key, password);
        }

        return defaultValue;
    }

    public static bool HasKey(string key)
    {
        string newKey = GenerateMD5(key);
        return PlayerPrefs.HasKey(newKey);
    }

    /// <summary>
    /// Generates MD5 sum from specified text.
    /// </summary>
    /// <returns>The MD5.</returns>
    /// <param name="text">Text.</param>
    public static string GenerateMD5(string text)
    {
        MD5 md5 = MD5.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(text);
        byte[] hash = md5.ComputeHash(inputBytes);

        // step 2, convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" gives two uppercase hex digits per byte, so the 16-byte hash becomes a
            // 32-character key.
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }
}
