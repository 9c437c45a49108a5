/*
 * Runs a web captcha inside a JavaScript-enabled WebView and reports success back to the screen
 * that opened it for a result. CaptchaWebViewClient watches every navigation for the callback
 * prefix, takes the token from its r query value, and passes it to Gotcha. Gotcha checks the token
 * with DokiController.CheckCaptcha. On success it returns Result.Ok and closes. On failure it
 * stays open so the page can be solved again.
 */
using System;
using System.Text;

using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Graphics;
using Android.Content;

using Melvibex.PCLController;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class CaptchaActivity : DokiActivity
	{
        /// <summary>
        /// Keeps Gotcha to one server check at a time; when TryEnter fails, the callback is
        /// dropped.
        /// </summary>
        BitLocker locker = new BitLocker();
        WebView webView;

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.captcha;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Captcha_Title");

        protected override void OnInitView(Bundle savedInstanceState)
        {
            webView = FindViewById<WebView>(Resource.Id.webView);

            // Clearing the cache, disk files included, makes each opening fetch the captcha page
            // fresh.
            webView.ClearCache(true);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new CaptchaWebViewClient(this));
            webView.LoadUrl("http://captcha.example:28372/captcha2.html");
        }

        public async void Gotcha(string responseToken)
        {
            if (!locker.TryEnter())
                return;

            bool result = await PCLDoki.DokiController.CheckCaptcha(this, responseToken);

            if (result)
            {
                SetResult(Result.Ok);
                Finish();
            }

            // The lock is released only after a failed check, so a new token from the same page
            // can be tried.
            locker.Exit();
        }
    }

    class CaptchaWebViewClient : WebViewClient
    {
        CaptchaActivity activity;
        /// <summary>
        /// Navigations whose URL begins with this prefix carry the solved token and never load in
        /// the WebView.
        /// </summary>
        string callback = "ddps2://captcha.php?r=";

        public CaptchaWebViewClient(CaptchaActivity a)
        {
            activity = a;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.StartsWith(callback))
            {
                string data = PCLUtil.ParseQueryString(url, "r");

                activity.Gotcha(data);
                // Returning true stops the WebView from trying to open the custom-scheme URL
                // itself.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Request-based overload with the same handling as the string overload, which serves older
        /// Android versions.
        /// </summary>
        [Android.Annotation.TargetApi(Value = (int)Android.OS.BuildVersionCodes.N)]
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            string url = request.Url.ToString();

            if (url.StartsWith(callback))
            {
                string data = PCLUtil.ParseQueryString(url, "r");

                activity.Gotcha(data);
                return true;
            }

            return false;
        }
    }
}
