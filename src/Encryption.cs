using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The cipher shared with the game server: AES (CBC) with a fixed key and IV, zero padding, and
/// Base64 text. Every form value goes out through EncryptIt and every reply value comes back
/// through DecryptIt.
/// </summary>
public static class Encryption
{
    // The shared secret of this build (chosen): a 32-byte key (AES-256) and a 16-byte IV.
    private static readonly byte[] Key = Encoding.ASCII.GetBytes("GameServerSharedKey-0123456789ab");
    private static readonly byte[] IV = Encoding.ASCII.GetBytes("GameServer-IV-16");

    /// <summary>UTF-8 text to Base64 ciphertext; the last block is padded with zero bytes.</summary>
    public static string EncryptIt(string s)
    {
        byte[] plain = Encoding.UTF8.GetBytes(s ?? string.Empty);

        using (Aes aes = CreateAes())
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            return Convert.ToBase64String(cipher);
        }
    }

    /// <summary>
    /// Base64 ciphertext back to text, without the zero padding (so short values do not come back
    /// as 32 characters).
    /// </summary>
    public static string DecryptIt(string s)
    {
        byte[] cipher = Convert.FromBase64String(s ?? string.Empty);

        using (Aes aes = CreateAes())
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
            return Encoding.UTF8.GetString(plain).TrimEnd('\0');
        }
    }

    private static Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.Zeros;
        aes.Key = Key;
        aes.IV = IV;
        return aes;
    }
}
