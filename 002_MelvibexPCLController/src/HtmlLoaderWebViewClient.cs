using System;
using System.Threading;
using System.Threading.Tasks;

using Android.Annotation;
using Android.Webkit;

using Java.Interop;

namespace Melvibex.PCLController {
    public class HtmlLoaderWebViewClient : WebViewClient {
        private TaskCompletionSource<string> tcs;
        bool redirect;

        // リダイレクト開始の判定
        [System.Obsolete ("deprecated")]
        public override bool ShouldOverrideUrlLoading (WebView view, string url) {
            redirect = true;
            return false ;
        }

        [TargetApi (Value = 24)]
        public override bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request) {
            redirect = true;
            return false;
        }

        // ページ表示後の判定 （ リダイレクト後のページで判定 ）
        public override void OnPageFinished(WebView view, string url) {
            redirect = false;

            // Waits one second on the UI context. If another navigation starts in that time,
            // redirect becomes true again and this dump is skipped, so only the final page after
            // redirects reports its HTML.
            Task.Delay (1000).ContinueWith (dummy => {
                if (!redirect) {
                    // Calls back into HtmlLoaded through the JavaScript interface that the WebView
                    // registers under the name "HTMLOUT".
                    view.LoadUrl ("javascript:window.HTMLOUT.htmlLoaded(document.documentElement.outerHTML);");
     
            	}
            }, TaskScheduler.FromCurrentSynchronizationContext ());
        }

        [System.Obsolete ( "deprecated" )]
        public override void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl) {
            tcs.TrySetResult ("");
        }

        [TargetApi (Value = 23)]
        public override void OnReceivedError (WebView view, IWebResourceRequest request, WebResourceError error) {
            tcs.TrySetResult ("");
        }

        
        [Export ("htmlLoaded")]
        [JavascriptInterface]
        public void HtmlLoaded (string html) {
            //読み込み完了なので、TaskCompletionSourceの初期化したTaskを完了状態にする
            tcs.TrySetResult (html);
        }


        /// <summary>
        /// Each call replaces tcs, so an earlier task that is still pending completes only through
        /// its own token. Run only one load at a time per client.
        /// </summary>
        public Task<string> GetHtmlAsync (WebView webView, string url, CancellationToken token) {
            redirect = false;
            var current = tcs = new TaskCompletionSource<string> ();

            // Cancelling completes this call's task with an empty string instead of cancelling it,
            // so callers see it the same way as a load error; a task already done stays as it is.
            var registration = token.Register (() => {
                if (current.TrySetResult (""))
                    webView.StopLoading ();
            });
            current.Task.ContinueWith (done => registration.Dispose (), TaskScheduler.Default);
           
            webView.LoadUrl (url);

            return tcs.Task;
        }
    }
}
