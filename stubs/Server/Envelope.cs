// Stand-in for the server side of the app's encrypted HTTP protocol (HttpClient102, ImageClient102):
// the handshake, the session tickets and the AES envelope.
using System.Security.Cryptography;
using System.Text.Json;

namespace Server
{
	// The request fields that the server reads; each request is one JSON object.
#pragma warning disable CS0649 // set by the JSON reader
	class Q
	{
		public string AccessToken, DeviceToken, Locale, Text, UploadToken, DownloadToken, ResponseToken, PushId, OpenIdType, OpenIdToken;
		public int Version, Gender, MessageCount, TargetGender;
		public long MessageNo, RefreshNo;
		public bool Domestic;
		public byte[] Key;
		public List<string> List;
	}
#pragma warning restore CS0649

	static class Envelope
	{
		static readonly RSA rsa = RSA.Create(2048);
		static readonly Dictionary<string, byte[]> tickets = new();
		static readonly JsonSerializerOptions json = new() { IncludeFields = true };

		// PBKDF2 of the password that the client's constructor names, with PCLCryptoAndroid's salt
		public static byte[] PasswordKey(string password) => Rfc2898DeriveBytes.Pbkdf2(password, new byte[8], 1000, HashAlgorithmName.SHA1, 32);

		public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

		// AES-CBC with PKCS7 and the random IV in front
		public static byte[] Encrypt(byte[] clear, byte[] key)
		{
			using var aes = Aes.Create();
			aes.Key = key;
			return [.. aes.IV, .. aes.EncryptCbc(clear, aes.IV)];
		}

		public static byte[] Decrypt(byte[] data, byte[] key)
		{
			try
			{
				using var aes = Aes.Create();
				aes.Key = key;
				return aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
			}
			catch (Exception)
			{
				return null;
			}
		}

		// Base64 AES of the reply's JSON; no reply gives an empty body
		public static string Seal(object reply, byte[] key) =>
			reply == null ? "" : Convert.ToBase64String(Encrypt(JsonSerializer.SerializeToUtf8Bytes(reply, json), key));

		static Q Unseal(string text, byte[] key)
		{
			try
			{
				return JsonSerializer.Deserialize<Q>(Decrypt(Convert.FromBase64String(text), key), json);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// ClientHello.102 (answers the public key) and ServerHello.102 (takes the session key, answers a
		// ticket), both under the key of the host's password
		public static Resp Handshake(string name, string body, byte[] hostKey)
		{
			var q = Unseal(body, hostKey);
			if (q == null)
			{
				return Resp.Fail(400);
			}
			if (name == "ClientHello.102")
			{
				return Resp.Of(Seal(new { PublicKey = rsa.ToXmlString(false) }, hostKey));
			}
			try
			{
				string ticket = NewToken();
				tickets[ticket] = rsa.Decrypt(q.Key, RSAEncryptionPadding.OaepSHA1);
				return Resp.Of(Seal(new { Ticket = ticket }, hostKey));
			}
			catch (Exception)
			{
				return Resp.Fail(400);
			}
		}

		// The JSON array [ticket, Base64 AES of the request under the session key]: the session key
		// (null for an unknown ticket) and the request
		public static (byte[] key, Q q) Open(string envelope)
		{
			try
			{
				string[] pair = JsonSerializer.Deserialize<string[]>(envelope);
				if (tickets.TryGetValue(pair[0], out var key))
				{
					return (key, Unseal(pair[1], key));
				}
			}
			catch (Exception)
			{
			}
			return (null, null);
		}
	}
}
