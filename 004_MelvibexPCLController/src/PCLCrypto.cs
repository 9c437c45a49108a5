/*
 * A static front that forwards to the IPCLCrypto given to MakeReal, which must run before any
 * other call. The string overloads add the text wrapping around the byte operations. The password
 * overloads derive a fresh 32-byte key on every call.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Melvibex.PCLController
{
	public class PCLCrypto
	{
		static IPCLCrypto real;
		public static void MakeReal(IPCLCrypto concrete) {
			real = concrete;
		}

		/// <summary>
		/// Text goes to UTF-8 bytes, is encrypted, and the ciphertext is returned as Base64.
		/// Decrypt(string, byte[]) reverses each step.
		/// </summary>
		public static string Encrypt(string clearText, byte[] key) {
			byte[] clearBytes = Encoding.UTF8.GetBytes (clearText);
			return Convert.ToBase64String (real.Encrypt (clearBytes, key));
		}

		/// <summary>
		/// Convert.FromBase64String throws FormatException on text that is not Base64. That
		/// exception reaches the caller.
		/// </summary>
		public static string Decrypt(string cipherText, byte[] key) {
			using (var inputStream = new MemoryStream(Convert.FromBase64String(cipherText))) {
				byte[] clearBytes = real.Decrypt(inputStream, key);
				return Encoding.UTF8.GetString (clearBytes, 0, clearBytes.Length);
			}
		}

		public static byte[] Encrypt(byte[] bytes, byte[] key) {
			return real.Encrypt (bytes, key);
		}

		public static byte[] Decrypt(MemoryStream inputStream, byte[] key) {
			return real.Decrypt (inputStream, key);
		}

		/// <summary>
		/// The key comes from real.GenerateKey(password, 32) each time. Pairing this with
		/// Decrypt(string, string) on the same password rebuilds that same key, provided
		/// GenerateKey is deterministic.
		/// </summary>
		public static string Encrypt(string clearText, string password) {
			return Encrypt (clearText, real.GenerateKey (password, 32));
		}

		public static string Decrypt(string cipherText, string password) {
			return Decrypt (cipherText, real.GenerateKey (password, 32));
		}

		public static string MD5Hash(string input) {
			return real.MD5Hash (input);
		}

		public static byte[] GenerateKey(string password, int keyLength)
		{
			return real.GenerateKey (password, keyLength);
		}

		public static byte[] GenerateRandomKey() {
			return real.GenerateRandomKey ();
		}

		public static byte[] PublicEncrypt(byte[] data, string xmlKey) {
			return real.PublicEncrypt (data, xmlKey);
		}

		public static string Encrypt2(string clearText, byte[] key) {
			return real.Encrypt2 (clearText, key);
		}

		public static string Decrypt2(string cipher, byte[] key) {
			return real.Decrypt2 (cipher, key);
		}
	}
}
