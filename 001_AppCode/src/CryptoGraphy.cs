/*
 * Decrypts Base64 text with AES using a fixed 32-byte key (AES-256) and a 16-byte IV, in the
 * default CBC mode with PKCS7 padding, and returns the UTF-8 plaintext; null passes through as
 * null.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class CryptoGraphy
{
    private static readonly byte[] Key = Encoding.ASCII.GetBytes("Ca11eriaSoft#WebOrder@2019!Key32");
    private static readonly byte[] IV = Encoding.ASCII.GetBytes("WebOrder@IV#2019");

    public static string DecryptText(string text)
    {
        if (text == null)
        {
            return null;
        }
        // Malformed Base64 throws FormatException here, and ciphertext that does not match the key
        // or padding throws CryptographicException in the decrypt step.
        byte[] cipher = Convert.FromBase64String(text);
        using (Aes aes = Aes.Create())
        using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
        {
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }
}
