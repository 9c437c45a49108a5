/*
 * Runs a two-step handshake, then sends encrypted JSON by HTTP POST. GetTicket sends a ClientHello
 * encrypted with a key derived from the password and gets back a public key. It then sends this
 * instance's session key, encrypted under that public key, and gets back a ticket. SSLRequest
 * sends that ticket beside JSON encrypted with the session key, and decrypts the reply with the
 * same key. The ticket and its creation time are shared state: CheckSessionTicket reuses them, and
 * a failed POST clears the ticket.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	/// <summary>
	/// Every request payload carries these values. They are filled when the object is created, so
	/// Timestamp is the UTC tick count at construction.
	/// </summary>
	public class JsonProtocol
	{
		public int OS = PCLDevice.GetOSType();
		public int Version = PCLDevice.GetClientVersionNumber();
		public long Timestamp = DateTime.UtcNow.Ticks;
	}

	public class ServerHelloRequest: JsonProtocol
	{
		public byte[] Key;
	}

	public class ServerHelloResponse
	{
		public string Ticket;
	}

	public class ClientHelloRequest: JsonProtocol
	{
		public string ClientName = "HttpClient102+SSL";
	}

	public class ClientHelloResponse
	{
		public string PublicKey;
	}

	public class HttpClient102
	{
		byte[] clientKey;
		protected byte[] sessionKey;
		protected HttpClient client;

		string ticket;
		DateTime ticketCreated;

		/// <summary>
		/// The password key is 32 bytes. The session key is drawn once here, so every ticket this
		/// instance obtains stands for the same session key.
		/// </summary>
		public HttpClient102(string serverAddress, string keyPassword, int timeoutSeconds = 120) {
			clientKey = PCLCrypto.GenerateKey (keyPassword, 32);
			sessionKey = PCLCrypto.GenerateRandomKey ();

			client = new HttpClient ();
			client.BaseAddress = new Uri (serverAddress);
			client.Timeout = TimeSpan.FromSeconds (timeoutSeconds);
		}

		public int TimeoutSeconds
		{
			get { return (int)client.Timeout.TotalSeconds; }
			set { client.Timeout = TimeSpan.FromSeconds(value); }
		}

		protected async Task<bool> CheckSessionTicket(CancellationToken token) {
			if (ticket != null) {
				// A ticket is reused for under 1.7 hours. One made 90 minutes ago (1.5) is kept;
				// one made 105 minutes ago (1.75) triggers a new handshake.
				if ((DateTime.Now - ticketCreated).TotalHours < 1.7) {
					return true;
				}
			}

			// A null or empty ticket leaves ticketCreated untouched and returns false, so the next
			// call tries the handshake again.
			ticket = await GetTicket (token).ConfigureAwait (false);

			if (!String.IsNullOrEmpty (ticket)) {
				ticketCreated = DateTime.Now;
				return true;
			}

			return false;
		}

		async Task<string> GetTicket(CancellationToken token) {
			// say hello - use key
			ClientHelloRequest helloReq = new ClientHelloRequest ();
			ClientHelloResponse helloRes = await Request<ClientHelloResponse> ("ClientHello.102", helloReq, clientKey, token).ConfigureAwait(false);
			if (helloRes == null) {
				return null;
			}

			// get session ticket - use public key
			ServerHelloRequest sessionReq = new ServerHelloRequest {
				Key = PCLCrypto.PublicEncrypt(sessionKey, helloRes.PublicKey),
			};

			// Both handshake steps are encrypted with the password key. Only the ticket returned
			// here links later requests to the session key.
			ServerHelloResponse sessionRes = await Request<ServerHelloResponse> ("ServerHello.102", sessionReq, clientKey, token).ConfigureAwait(false);
			if (sessionRes == null) {
				return null;
			}

			return sessionRes.Ticket;
		}

		protected async Task<string> Request(string requestName, string requestText, CancellationToken token) {
			try {
				using (StringContent requestContent = new StringContent (requestText)) {
					using (HttpResponseMessage response = await client.PostAsync (requestName, requestContent, token))
					{
						response.EnsureSuccessStatusCode ();
						return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					}
				}
			} catch (Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
				// Clearing the ticket makes the next CheckSessionTicket redo the handshake after
				// any network, status or read failure.
				ticket = null;
			}

			return null;
		}

		/// <summary>
		/// The body is the Base64 ciphertext of the JSON; default(T) covers empty or unparsable
		/// replies, and a reply that cannot be decrypted throws.
		/// </summary>
		protected async Task<T> Request<T>(string requestName, object request, byte[] key, CancellationToken token) {
			string encrypted = PCLCrypto.Encrypt (request.ToJsonString (), key);
			string responseText = await Request (requestName, encrypted, token).ConfigureAwait(false);
			if (!String.IsNullOrEmpty(responseText)) {
				string clearText = PCLCrypto.Decrypt (responseText, key);
				if (clearText != null) {
					return clearText.ToJsonObject<T> ();
				}
			}
			return default(T);
		}

		/// <summary>
		/// Builds a JSON array of two strings: the plain ticket, then the request encrypted with the
		/// session key.
		/// </summary>
		protected string TicketEncoding(object request) {
			string encrypted = PCLCrypto.Encrypt (request.ToJsonString (), sessionKey);
			return new string[] { ticket, encrypted }.ToJsonString();
		}

		/// <summary>
		/// Returns default(T) in any of these cases: no ticket can be obtained, the POST fails, the
		/// reply is empty, the reply decrypts to empty text, or anything throws. Exceptions are
		/// logged with the request name.
		/// </summary>
		public async Task<T> SSLRequest<T>(string requestName, object request, CancellationToken token) {
			try {
				if (!await CheckSessionTicket (token).ConfigureAwait(false)) {
					return default(T);
				}

				string text = await Request (requestName, TicketEncoding (request), token).ConfigureAwait(false);
				if (!String.IsNullOrEmpty (text)) {
					string clearText = PCLCrypto.Decrypt (text, sessionKey);
					if (!String.IsNullOrEmpty (clearText)) {
						return clearText.ToJsonObject<T> ();
					}
				}
			} catch (Exception ex) {
				PCLLogger.WriteLog ("Exception from {0}", requestName);
				PCLLogger.WriteLog (ex.ToString ());
			}

			return default(T);
		}
	}
}
