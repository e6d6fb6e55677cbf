using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES encryption.
/// </summary>
public class DESEncryption : IEncryption
{
    /// <summary>
    /// PBKDF2 iteration count; Encrypt and TryDecrypt must use the same value or stored ciphertexts
    /// will not decrypt.
    /// </summary>
    private const int Iterations = 1000;

    /// <summary>
    /// Encrypt the specified plainText and password.
    /// </summary>
    /// <param name="plainText">Plain text.</param>
    /// <param name="password">Password.</param>
    public string Encrypt(string plainText, string password)
    {
        if (plainText == null) { throw new ArgumentNullException("plainText"); }
        // An empty password is rejected as well as a null one.
        if (String.IsNullOrEmpty(password)) { throw new ArgumentNullException("password"); }

        var des = new DESCryptoServiceProvider();
        // A fresh random IV per call makes repeated encryptions of the same text differ; it also
        // serves as the key-derivation salt.
        des.GenerateIV();
        var derived = new Rfc2898DeriveBytes(password, des.IV, Iterations);
        // DES takes an 8-byte key.
        var privateKey = derived.GetBytes(8);
        // Using memory stream and then convert byte array to string
        using (var memStreamEncrypt = new MemoryStream())
        {                
            using (var encrypt = new CryptoStream(memStreamEncrypt, des.CreateEncryptor(privateKey, des.IV), CryptoStreamMode.Write))
            {
                // write IV to the memory stream first
                memStreamEncrypt.Write(des.IV, 0, des.IV.Length);

                var inputByteArray = Encoding.UTF8.GetBytes(plainText);
                encrypt.Write(inputByteArray, 0, inputByteArray.Length);
                encrypt.FlushFinalBlock();

                // Output is base64 of the 8-byte plain IV followed by the ciphertext, read after
                // FlushFinalBlock so the padded last block is included: 5 bytes of text pad to 8,
                // 16 bytes in all, 24 base64 characters.
                return Convert.ToBase64String(memStreamEncrypt.ToArray());
            }
        }
    }

    /// <summary>
    /// Tries to decrypt specified cipherText with specified password.
    /// </summary>
    /// <returns><c>true</c>, if decrypt was successfull, <c>false</c> otherwise.</returns>
    /// <param name="cipherText">Cipher text.</param>
    /// <param name="password">Password.</param>
    /// <param name="plainText">Plain text.</param>
    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        // Null or empty input reports failure with an empty result instead of throwing.
        if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {

            byte[] cTextByte = Convert.FromBase64String(cipherText);
                    
            using (MemoryStream memStreamDecrypt = new MemoryStream(cTextByte))
            {
                var des = new DESCryptoServiceProvider();
                // Must match the 8 IV bytes Encrypt prepends; reading them advances the stream so
                // decryption starts at the ciphertext.
                var IV = new byte[8];

                // set IV
                memStreamDecrypt.Read(IV, 0, IV.Length);

                // The same salt and iteration count reproduce the key Encrypt derived.
                var derived = new Rfc2898DeriveBytes(password, IV, Iterations);
                var KEY_64 = derived.GetBytes(8);

                using (var decrypt = new CryptoStream(memStreamDecrypt, des.CreateDecryptor(KEY_64, IV), CryptoStreamMode.Read))
                {
                    using (StreamReader srd = new StreamReader(decrypt))
                    {
                        plainText = srd.ReadToEnd();
                        return true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Bad base64 and padding errors during decryption end here as false with an empty
            // result.
            Console.WriteLine(e);
            plainText = string.Empty;
            return false;
        }
    }
}
