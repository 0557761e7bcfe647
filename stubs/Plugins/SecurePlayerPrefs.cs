// Stand-in for the SecurePlayerPrefs asset: each value is kept in PlayerPrefs, encrypted with the
// password (AES-GCM, keyed by the password's SHA-256), and reads as the default when the key is
// missing or the value does not decrypt with the password given.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePlayerPrefs
{
    const int NonceSize = 12, TagSize = 16;

    public static void SetString(string key, string value, string password)
    {
        byte[] plain = Encoding.UTF8.GetBytes(value);
        byte[] data = new byte[NonceSize + TagSize + plain.Length];
        RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
        using (AesGcm aes = new AesGcm(Key(password), TagSize))
        {
            aes.Encrypt(data.AsSpan(0, NonceSize), plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
        }
        PlayerPrefs.SetString(key, Convert.ToBase64String(data));
    }

    public static string GetString(string key, string defaultValue, string password)
    {
        string stored = PlayerPrefs.GetString(key, null);
        if (stored == null)
        {
            return defaultValue;
        }
        byte[] data = Convert.FromBase64String(stored);
        byte[] plain = new byte[data.Length - NonceSize - TagSize];
        try
        {
            using (AesGcm aes = new AesGcm(Key(password), TagSize))
            {
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
            }
        }
        catch (CryptographicException)
        {
            return defaultValue;
        }
        return Encoding.UTF8.GetString(plain);
    }

    static byte[] Key(string password) => SHA256.HashData(Encoding.UTF8.GetBytes(password));
}
