/*
 * Shows a provider's sign-in page in a WebView and returns as soon as navigation reaches a URL
 * that contains the callback string. The start URL and callback come from intent extras. Cookies
 * and cache are cleared first so no earlier session carries over. On a match, the full URL goes
 * back to the caller in the "callback" extra with Result.Ok and the activity finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;

namespace AndroidVersion
{
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class OAuthActivity: DokiActivity
    {
        protected override int ContentLayout { get { return Resource.Layout.activity_oauth; } }
        protected override void OnInitView(Bundle savedInstanceState)
        {
            ClearCookies();

            string url = Intent.GetStringExtra("url");
            string callback = Intent.GetStringExtra("callback");

            WebView webView = FindViewById<WebView>(Resource.Id.webView);
            webView.ClearCache(true);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new OAuthWebViewClient(this, callback));

            // With no url extra nothing is loaded, so the page stays blank until the user leaves.
            if (!string.IsNullOrEmpty(url))
            {
                webView.LoadUrl(url);
            }
        }

        private void ClearCookies()
        {
            // From API 22 the cookies are removed and flushed directly; older versions use the
            // CookieSyncManager sequence around the removal.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 22)
            {
                CookieManager.Instance.RemoveAllCookies(null);
                CookieManager.Instance.Flush();
            }
            else
            {
                var cookieSyncManager = CookieSyncManager.CreateInstance(this);
                cookieSyncManager.StartSync();
                var cookieManager = CookieManager.Instance;
                cookieManager.RemoveAllCookie();
                cookieManager.RemoveSessionCookie();
                cookieSyncManager.StopSync();
                cookieSyncManager.Sync();
            }
        }

        /// <summary>
        /// Both ShouldOverrideUrlLoading overloads use the same test: the string form is used on
        /// older versions and the request form from API 24 (N) on.
        /// </summary>
        private class OAuthWebViewClient : WebViewClient
        {
            OAuthActivity activity;
            string callback;

            public OAuthWebViewClient(OAuthActivity a, string c)
            {
                this.activity = a;
                this.callback = c;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Contains matches any URL that includes the callback text, so a redirect with
                // added parameters after the callback also counts.
                if (url.Contains(callback))
                {
                    Intent i = new Intent();
                    i.PutExtra("callback", url);
                    activity.SetResult(Result.Ok, i);
                    activity.Finish();
                    // Returning true keeps the WebView from loading the callback URL, while false
                    // lets it load every other page itself.
                    return true;
                }
                return false;
            }

            [Android.Annotation.TargetApi(Value = (int)Android.OS.BuildVersionCodes.N)]
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                string url = request.Url.ToString();
                if (url.Contains(callback))
                {
                    Intent i = new Intent();
                    i.PutExtra("callback", url);
                    activity.SetResult(Result.Ok, i);
                    activity.Finish();
                    return true;
                }
                return false;
            }
        }
    }
}
