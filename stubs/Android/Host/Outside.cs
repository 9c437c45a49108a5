// Stand-in for the phone's outside world: intents that no activity of the app takes go to the share sheet, the
// browser or the store, shown as events. A browser page is fetched through the phone's proxy settings, and a
// redirect that an app activity's [IntentFilter] takes comes back to the app as a VIEW intent.
using System;
using System.Net.Http;
using Android.App;
using Android.Content;

namespace Phone
{
	static class Outside
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

		public static void Handle(Intent intent)
		{
			if (intent.Action == "android.intent.action.CHOOSER")
			{
				Device.Event("share sheet: " + intent);
				return;
			}
			var url = intent.Data?.ToString();
			if (url != null && (url.StartsWith("market:") || url.StartsWith("https://play.google.com/")))
			{
				Device.Event("store: " + url);
				return;
			}
			if (intent.Action == Intent.ActionView && url != null && (url.StartsWith("http://") || url.StartsWith("https://")))
			{
				Device.Event("browser: " + url);
				Browse(url);
				return;
			}
			Device.Event("outside: " + intent);
		}

		static async void Browse(string url)
		{
			try
			{
				for (int hops = 0; hops < 10; hops++)
				{
					using var response = await http.GetAsync(url);
					var location = response.Headers.Location;
					if (location == null)
					{
						Device.Event($"browser page: {url} {(int)response.StatusCode}");
						return;
					}
					url = Android.Webkit.WebView.Resolve(url, location.OriginalString);
					var uri = Android.Net.Uri.Parse(url);
					if (ActivityManager.Match(uri) != null)
					{
						ActivityManager.Start(new Intent(Intent.ActionView, uri), null, -1);
						return;
					}
				}
			}
			catch (Exception e)
			{
				Device.Event("browser error: " + e.Message);
			}
		}
	}
}
