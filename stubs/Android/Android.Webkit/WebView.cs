// Stand-in for Android's WebView: pages are fetched through the phone's proxy settings and kept as HTML with their
// links; the client is asked before each navigation that follows (a link, a redirect), not for the app's own
// LoadUrl; only the outerHTML dump script runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Phone;

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1, UnsupportedScheme = -10 }

	public interface IWebResourceRequest
	{
		Android.Net.Uri Url { get; }
	}

	public class WebResourceError : Java.Lang.Object
	{
		public WebResourceError(string description) { Description = description; }

		public string Description { get; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute { }

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }

		/// <summary>
		/// The agent string is never sent with the page requests and starts as null, while
		/// Android's WebView fills it with a default and sends it as the User-Agent header.
		/// </summary>
		public string UserAgentString { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		[Obsolete("deprecated")]
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

#pragma warning disable CS0618
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
#pragma warning restore CS0618

		public virtual void OnPageFinished(WebView view, string url) { }

		[Obsolete("deprecated")]
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }

#pragma warning disable CS0618
		public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) => OnReceivedError(view, ClientError.Unknown, error.Description, request.Url.ToString());
#pragma warning restore CS0618
	}

	public class CookieManager : Java.Lang.Object
	{
		public static CookieManager Instance { get; } = new CookieManager();

		/// <summary>
		/// The callback is never called, while Android calls it once the cookies are removed.
		/// </summary>
		public void RemoveAllCookies(Java.Lang.Object callback) { }

		public void RemoveAllCookie() { }

		public void RemoveSessionCookie() { }

		public void Flush() { }
	}

	public class CookieSyncManager : Java.Lang.Object
	{
		public static CookieSyncManager CreateInstance(Context context) => new CookieSyncManager();

		public void StartSync() { }

		public void StopSync() { }

		public void Sync() { }
	}

	public class WebView : FrameLayout
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
		readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
		WebViewClient client = new WebViewClient();
		CancellationTokenSource loading = new CancellationTokenSource();

		public WebView(Context context) : base(context) { }

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();

		public string Url { get; private set; }

		internal string Html { get; private set; }

		internal List<string> Links { get; } = new List<string>();

		public void SetWebViewClient(WebViewClient client) => this.client = client;

		public void AddJavascriptInterface(Java.Lang.Object obj, string name) => interfaces[name] = obj;

		public void ClearCache(bool includeDiskFiles) { }

		public void StopLoading() => loading.Cancel();

		public void Destroy() => loading.Cancel();

		sealed class Request : IWebResourceRequest
		{
			public Android.Net.Uri Url { get; set; }
		}

		public void LoadUrl(string url)
		{
			var script = Regex.Match(url, @"^javascript:window\.(\w+)\.(\w+)\(document\.documentElement\.outerHTML\);$");
			if (script.Success)
			{
				if (interfaces.TryGetValue(script.Groups[1].Value, out var target))
				{
					var method = target.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == script.Groups[2].Value);
					method?.Invoke(target, new object[] { Html ?? "" });
				}
				return;
			}
			if (url.StartsWith("javascript:")) return;
			Load(url);
		}

		/// <summary>Follows a link of the shown page, as a tap on it does.</summary>
		internal void FollowLink(int index) => Navigate(Resolve(Url, Links[index]));

		/// <summary>A link as the page gives it when absolute (a custom scheme stays exactly as written), else resolved against the page.</summary>
		internal static string Resolve(string page, string link) => Uri.TryCreate(link, UriKind.Absolute, out _) ? link : new Uri(new Uri(page), link).ToString();

		/// <summary>A navigation that the page or the user starts: the client may take it first.</summary>
		internal void Navigate(string url)
		{
			if (!client.ShouldOverrideUrlLoading(this, new Request { Url = Android.Net.Uri.Parse(url) })) Load(url);
		}

		void Load(string url)
		{
			loading.Cancel();
			loading = new CancellationTokenSource();
			var token = loading.Token;
			Fetch(url, token);
		}

		async void Fetch(string url, CancellationToken token)
		{
			try
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://")) throw new HttpRequestException("net::ERR_UNKNOWN_URL_SCHEME");
				using var response = await http.GetAsync(url, token);
				if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
				{
					Navigate(Resolve(url, response.Headers.Location.OriginalString));
					return;
				}
				// A status outside 2xx, such as 404, throws here and so reaches OnReceivedError.
				// In Android such HTTP errors go to onReceivedHttpError, and onReceivedError is
				// kept for failures to load at all.
				response.EnsureSuccessStatusCode();
				var html = await response.Content.ReadAsStringAsync(token);
				Url = url;
				Html = html;
				Links.Clear();
				Links.AddRange(Regex.Matches(html, "href\\s*=\\s*[\"']([^\"']*)[\"']").Select(m => System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)));
				client.OnPageFinished(this, url);
			}
			catch (OperationCanceledException) when (token.IsCancellationRequested)
			{
			}
			catch (Exception e)
			{
				if (!token.IsCancellationRequested) client.OnReceivedError(this, new Request { Url = Android.Net.Uri.Parse(url) }, new WebResourceError(e.Message));
			}
		}
	}
}
