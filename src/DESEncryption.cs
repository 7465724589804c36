/*
 * Encrypts strings with DES under a password and reverses the process. Encrypt draws a random IV,
 * derives an 8-byte key from the password with PBKDF2 using that IV as the salt, and returns
 * Base64 of the IV followed by the ciphertext. TryDecrypt reads the IV back from the front,
 * derives the same key again and decrypts the remaining bytes.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;


public class DESEncryption : IEncryption
{
		/// <summary>
		/// PBKDF2 iteration count. Encrypt and TryDecrypt must use the same value, or the derived
		/// keys differ.
		/// </summary>
		private const int Iterations = 1000;

		public string Encrypt (string plainText, string password)
		{   
			if (plainText == null) {
				throw new ArgumentNullException ("plainText");
			}
			
			if (string.IsNullOrEmpty (password)) {
				throw new ArgumentNullException ("password");
			}
			
			DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider ();

			cryptoProvider.GenerateIV ();

			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes (password, cryptoProvider.IV, Iterations);
			byte[] key = deriveBytes.GetBytes (8);

			using (MemoryStream memoryStream = new MemoryStream()) {
				// Create CryptoStream
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(key, cryptoProvider.IV), CryptoStreamMode.Write)) {
					// The IV is written straight to the underlying stream before any ciphertext,
					// so the output always begins with the 8 IV bytes that TryDecrypt reads first.
					memoryStream.Write(cryptoProvider.IV, 0, cryptoProvider.IV.Length);

					byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
					cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
					cryptoStream.FlushFinalBlock();
			
					return Convert.ToBase64String (memoryStream.ToArray());
				}
			}
		}

		public bool TryDecrypt (string cipherText, string password, out string plainText)
		{
			if (string.IsNullOrEmpty (cipherText) || string.IsNullOrEmpty (password)) {
				plainText = string.Empty;
				return false;
			}

			try {
				byte[] cipherTextBytes = Convert.FromBase64String (cipherText);
			
				using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes)) {
					DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider ();

					// Get initialization vector
					byte[] iv = new byte [8];
					memoryStream.Read (iv, 0, iv.Length);

					// Get key
					Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes (password, iv, Iterations);
					byte[] key = deriveBytes.GetBytes (8);

					// Create CryptoStream
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(key, iv), CryptoStreamMode.Read)) {
						using (StreamReader streamReader = new StreamReader(cryptoStream)) {
							plainText = streamReader.ReadToEnd ();
							return true;
						}
					}
				}
			} catch (Exception e) {
				Console.WriteLine (e);
				plainText = string.Empty;
				return false;
			}


		}

}
