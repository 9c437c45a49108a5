/*
 * Declares hashing, key generation, public-key and symmetric encryption, with byte-array and
 * string variants; PublicEncrypt takes its key as an XML string and Decrypt reads from a
 * MemoryStream.
 */
using System.IO;

namespace Melvibex.PCLController
{
	public interface IPCLCrypto
	{
		byte[] PublicEncrypt(byte[] data, string xmlKey);
		string MD5Hash(string input);
		byte[] GenerateKey(string password, int keyLength);
		byte[] GenerateRandomKey();
		byte[] Encrypt(byte[] bytes, byte[] key);
		byte[] Decrypt(MemoryStream inputStream, byte[] key);
		string Encrypt2(string clearText, byte[] key);
		string Decrypt2(string cipherText, byte[] key);
	}
}
