/*
 * Wraps PlayerPrefs so stored values go through DESEncryption with a caller-given password, and
 * keys are replaced by their MD5 hash. Get and HasKey hash the key the same way, so reads need the
 * same plain key and password used when writing.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public static class SecurePlayerPrefs
{
	public static void SetString(string key, string value, string password)
	{
        DESEncryption enc = new DESEncryption();
        string hashKey = GenerateMD5(key);
        string encrypted = enc.Encrypt(value, password);
        PlayerPrefs.SetString(hashKey, encrypted);
	}

    public static string GetString(string key, string password)
	{
		string hashKey = GenerateMD5(key);
		if (PlayerPrefs.HasKey(hashKey))
		{
            DESEncryption enc = new DESEncryption();
			string encrypted = PlayerPrefs.GetString(hashKey);
            string decrypted;
            enc.TryDecrypt(encrypted, password, out decrypted);
            return decrypted;
		}
        // A missing key yields an empty string; the overload below returns a chosen default
        // instead.
        return string.Empty;
	}

    public static string GetString(string key, string defaultValue, string password)
    {
        if (SecurePlayerPrefs.HasKey(key))
		{
            return SecurePlayerPrefs.GetString(key, password);
		}
		return defaultValue;
    }        
        
	public static bool HasKey(string key)
	{
		string hashKey = GenerateMD5(key);
        bool result = PlayerPrefs.HasKey(hashKey);
		return result;
	}
      
	private static string GenerateMD5(string text)
	{
		// Step 1, calculate MD5 hash from input
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(text);
		byte[] hash = md5.ComputeHash(inputBytes);

		// Step 2, convert byte array to hex string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// X2 writes each byte as two uppercase hex digits, so the 16-byte hash becomes a
			// 32-character key.
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}
}
