/// <summary>
/// Password-based string encryption; TryDecrypt reports failure by returning false.
/// </summary>
public interface IEncryption
{
    string Encrypt(string plainText, string password);

    bool TryDecrypt(string cipherText, string password, out string plainText);
}
