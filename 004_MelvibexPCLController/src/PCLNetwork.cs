/*
 * Wraps the IPCLNetwork given to MakeReal, and adds helpers for awaiting work with cancellation
 * and for simple HTTP reads. The WaitUntil pair races a started operation against the token.
 * Neither stops the operation, which keeps running after a cancel. Failures are logged and come
 * back as false, null or default instead of exceptions.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Threading;

namespace Melvibex.PCLController
{
	public static class PCLNetwork
	{
		static IPCLNetwork real;

		/// <summary>
		/// Has an empty body: the task is neither awaited nor observed.
		/// </summary>
		public static void SupressWarning(this Task task)
		{
		}

		public static async Task<bool> WaitUntil(Func<Task> lazyStarter, CancellationToken token)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool> ();
			// The registration is disposed once the wait ends, and a token that is already cancelled
			// completes tcs at once.
			var registration = token.Register (tcs.SetCanceled);

			bool success = false;
			var op = Task.Run (async () => {
				try {
					await lazyStarter ().ConfigureAwait (false);
					success = true;
				} catch (Exception ex) {
					PCLLogger.WriteLog (ex.ToString ());
				}
			});
			
			// Returns false on cancel even if the operation finished. An exception from
			// lazyStarter is logged and leaves success false.
			await Task.WhenAny (op, tcs.Task).ConfigureAwait (false);
			registration.Dispose ();
			if (token.IsCancellationRequested) {
				return false;
			}
			return success;
		}

		/// <summary>
		/// Does not check the token. It returns whatever result holds when either task ends, which
		/// is default(T) after a cancel or an exception.
		/// </summary>
		public static async Task<T> WaitUntil<T>(Func<Task<T>> lazyStarter, CancellationToken token)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
			var registration = token.Register (tcs.SetCanceled);

			T result = default(T);
			var op = Task.Run(async () => {
				try {
					result = await lazyStarter ().ConfigureAwait (false);
				} catch (Exception ex) {
					PCLLogger.WriteLog (ex.ToString ());
				}
			});

			await Task.WhenAny (op, tcs.Task).ConfigureAwait (false);
			registration.Dispose ();
			return result; // might be default
		}

		/// <summary>
		/// A successful response is not disposed here; the caller owns the returned stream.
		/// </summary>
		public static async Task<Stream> GetStreamAsync(this HttpClient thisClient, string url, CancellationToken token)
		{
			HttpResponseMessage response = await thisClient.GetAsync (url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait (false);
			if (!response.IsSuccessStatusCode) {
				response.Dispose ();
				return null;
			}
			return await response.Content.ReadAsStreamAsync().ConfigureAwait (false);
		}

		/// <summary>
		/// Buffers the whole body. A non-success status returns null.
		/// </summary>
		public static async Task<string> GetStringAsync(this HttpClient client, string url, CancellationToken token) {
			using (HttpResponseMessage resp = await client.GetAsync (url, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait (false)) {
				if (!resp.IsSuccessStatusCode) {
					return null;
				}
				return await resp.Content.ReadAsStringAsync().ConfigureAwait (false);
			}
		}

		public static void MakeReal(IPCLNetwork concrete)
		{
			real = concrete;
		}
	
		public static void DefaultDnsCache()
		{
			real.DefaultDnsCache ();
		}

		public static void FlushDnsCache()
		{
			real.FlushDnsCache ();
		}

		public static NetworkStatus GetNetworkStatus()
		{
			return real.GetNetworkStatus ();
		}

		public static NetworkStatus GetReachability()
		{
			return real.GetReachability ();
		}

		/// <summary>
		/// timeout is in milliseconds. A fresh HttpClient is used each time, and a timeout, any
		/// other exception, or a non-success status all give false.
		/// </summary>
		public static async Task<bool> CheckHostAsync(string host, int timeout)
		{
			try {
				using (var client = new HttpClient ()) {
					using (var cts = new CancellationTokenSource (timeout)) {
						using (HttpResponseMessage response = await client.GetAsync(host, HttpCompletionOption.ResponseHeadersRead, cts.Token)) {
							if (response != null && response.IsSuccessStatusCode) {
								return true;
							}
						}
					}
				}
			} catch (Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
			}
			return false;
		}
	}
}
