/*
 * Runs a browser-based Facebook login. ShowLogin stores a one-shot callback and opens the login
 * page, AfterFacebookLogin hands the redirect URL to that callback, and ParseAccessToken pulls the
 * token out of the URL. GetName then asks the Graph API for the user's name. Errors in these steps
 * come back as null or are swallowed rather than thrown.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class FacebookLogin {
		private static Action<String> action;
		private static HttpClient client = new HttpClient ();

		#region Url Scheme
		private const String URLScheme = "https://com.welrelio.dokidokipostbox";
		private const String LoginUrl = "https://www.facebook.com/dialog/oauth?client_id=YOUR_FACEBOOK_APP_ID&response_type=token&redirect_uri=https://com.welrelio.dokidokipostbox";
		#endregion

		public static async Task<String> GetName(String accessToken, CancellationToken token) {
			try {
				String url = String.Format ("https://graph.facebook.com/me?fields=name&access_token={0}", accessToken);
				String json = await PCLNetwork.GetStringAsync (client, url, token);

				return JsonHelper.Extract (json, "name");

			} catch (Exception) {
				return null;
			}
		}

		public static String ParseAccessToken(String url) {
			try {
				Int32 index = url.IndexOf ("access_token=");
				if (index == -1)
					return null;

				// 13 is the length of "access_token=", so for "...#access_token=abc&expires_in=5"
				// the result is "abc".
				String result = url.Substring (index + 13);

				Int32 sep = result.IndexOf ('&');
				if (sep > 0)
					result = result.Substring (0, sep);

				return result;

			} catch (Exception) {
				return null;
			}
		}

		public static Boolean AfterFacebookLogin(String url) {
			// URLs that do not start with the redirect scheme, or that arrive with no pending
			// login, are reported as not handled.
			if (action == null || !url.StartsWith(URLScheme))
				return false;

			try {
				action (url);
				return true;

			} catch (Exception) {
				// Once the URL matches, it counts as handled even if the callback throws; the
				// finally block clears the callback so it runs at most once.
				return true;

			} finally {
				action = null;
			}
		}

		public static void Cancel() {
			action = null;
		}

		public static void ShowLogin(IPCLController controller, Action<String> afterLogin) {
			action = afterLogin;
			controller.Browse (LoginUrl);
		}
	}
}
