/*
 * Moves encrypted image bytes over the session that HttpClient102 sets up. Both methods first make
 * sure a ticket exists. They then append the ticket-encoded request JSON after "?" in the URL,
 * while the image bytes travel in the body, encrypted with the session key. Upload returns a token
 * from the server's decrypted reply, and Download turns such a token back into decrypted bytes.
 * Every failure, thrown or not, ends in null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public class UploadRequest: JsonProtocol
	{
		public string Container;
		public string FileName;
	}

	public class UploadResponse
	{
		public string UploadToken;
	}

	public class DownloadRequest: JsonProtocol
	{
		public string DownloadToken;
	}

	public class ImageClient102: HttpClient102
	{
		public ImageClient102(string serverAddress, string keyPassword, int timeoutSeconds = 120) :base(serverAddress, keyPassword, timeoutSeconds) {
		}
			
		public async Task<byte[]> Download(string downloadToken, CancellationToken token) {
			try {
				// check session
				if (!await CheckSessionTicket (token).ConfigureAwait(false)) {
					return null;
				}

				DownloadRequest request = new DownloadRequest {
					DownloadToken = downloadToken
				};

				string url = "Download.102?" + TicketEncoding (request);
				// Headers are read first, and the body is then streamed into memory with a
				// 65535-byte buffer, so decryption runs once over the whole buffer.
				using (var response = await client.GetAsync (url, HttpCompletionOption.ResponseHeadersRead, token)
					   .ConfigureAwait (false)) {
					if (response != null && response.IsSuccessStatusCode) {
						using (var outStream = new MemoryStream ()) {
							using (var inputStream = await response.Content.ReadAsStreamAsync().ConfigureAwait (false)) {
								await inputStream.CopyToAsync (outStream, 65535, token).ConfigureAwait (false);
							}
							return PCLCrypto.Decrypt (outStream, sessionKey);
						}
					}
				}
			} catch (Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
			}

			return null;
		}

		public async Task<string> Upload(string container, string fileName, string imagePath, CancellationToken token) {
			try {
				// The file is read and encrypted before the session check, so a missing or
				// unreadable file returns null without any network call.
				byte[] clearBytes = PCLFile.ReadAllBytes (imagePath);
				if (clearBytes == null) {
					return null;
				}

				byte[] encrypted = PCLCrypto.Encrypt (clearBytes, sessionKey);
				if (encrypted == null) {
					return null;
				}

				// check session
				if (!await CheckSessionTicket (token).ConfigureAwait(false)) {
					return null;
				}

				UploadRequest request = new UploadRequest {
					Container = container,
					FileName = fileName
				};

				string url = "Upload.102?" + TicketEncoding (request);
				using (ByteArrayContent content = new ByteArrayContent (encrypted)) {
					using (var response = await client.PostAsync (url, content, token).ConfigureAwait (false)) {
						if (response != null && response.IsSuccessStatusCode) {
							string retval = await response.Content.ReadAsStringAsync().ConfigureAwait (false);
							if (!String.IsNullOrEmpty (retval)) {
								string clearText = PCLCrypto.Decrypt (retval, sessionKey);
								if (clearText != null) {
									// The reply is Base64 text decrypted with the session key into
									// JSON, and its UploadToken is returned. If any step yields
									// nothing, the result is null.
									var jsonResponse = clearText.ToJsonObject<UploadResponse> ();
									if (jsonResponse != null) {
										return jsonResponse.UploadToken;
									}
								}
							}
						}
					}
				}
			} catch (Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
			}

			return null;
		}
	}
}
