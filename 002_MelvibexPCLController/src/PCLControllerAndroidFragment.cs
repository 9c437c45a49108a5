using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
#if __ANDROID__
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Content.Res;
using AndroidX.AppCompat.App;
using AndroidX.LocalBroadcastManager.Content;
#endif
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using System.Text;
using System.Collections.Generic;

namespace Melvibex.PCLController {
    public class PCLControllerAndroidFragment : AppCompatActivity,IPCLController {
        protected virtual void OnInitPCL () { }
        static bool PCLInited;
        public static void InitPCL () {
            PCLInited = true;
            PCLLogger.MakeReal (new PCLLoggerAndroid ());
            PCLDevice.MakeReal (new PCLDeviceAndroid ());
            PCLCrypto.MakeReal (new PCLCryptoAndroid ());
            PCLFile.MakeReal (new PCLFileAndroid ());
            PCLSaver.MakeReal(new PCLSaverAndroid());
          
            PCLImage.MakeReal(new PCLImageAndroid());
          
            PCLUtil.MakeReal(new PCLUtilAndroid());
            PCLNetwork.MakeReal(new PCLNetworkAndroid());
          
            AndroidPatch ();
        }

        static void AndroidPatch () {
            Uri.EscapeDataString ("");
#if !DEBUG
            var iriParsingField = typeof (Uri).GetField ("s_IriParsing", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField);
            if (iriParsingField != null) {
                iriParsingField.SetValue (null, false);
            }
#endif
        }

		protected override void OnCreate (Bundle savedInstanceState) {
            if (!PCLInited)
            {
                InitPCL();
                OnInitPCL();
            }
            base.OnCreate (savedInstanceState);
            Xamarin.Essentials.Platform.Init(this , savedInstanceState);
            RequestWindowFeature (WindowFeatures.NoTitle);
            if (Build.Fingerprint.Contains ("generic")) {
                throw new Exception ("generic?");
            }
        }

        protected void ShowKeyboard(View view) {
            view.RequestFocus();
            var service = view.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            service.ShowSoftInput(view, ShowFlags.Forced);
            service.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        protected void HideKeyboard (View view) {
            var service = view.Context.GetSystemService (Context.InputMethodService) as InputMethodManager;
            service.HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.None);
        }

        protected virtual void OnReceiveSignal (string name, string jsonParams) {
            Type type = GetType ();
            MethodInfo method = type.GetMethod (name);
            if (method != null) {
                method.Invoke (this, jsonParams != null ? JsonHelper.ToJsonObject<object[]> (jsonParams) : null);
            }
        }

        public void KeepScreenOn () {
            Window.ClearFlags (WindowManagerFlags.KeepScreenOn);
            Window.AddFlags (WindowManagerFlags.KeepScreenOn);
        }

        public void ClearKeepScreenOn () {
            Window.ClearFlags (WindowManagerFlags.KeepScreenOn);
        }

        SimpleBroadcastReceiver signalReceiver;
        
        protected List<AlertDialog> pausedMessageBoxes = new List<AlertDialog> ();
        protected bool paused = false;
        protected override void OnPause () {
            base.OnPause ();
            paused = true;
            if (signalReceiver != null) {
                LocalBroadcastManager.GetInstance (this).UnregisterReceiver (signalReceiver);
                signalReceiver = null;
            }
        }

        protected override void OnResume () {
            base.OnResume ();
            paused = false;
            foreach (var pausedMessageBox in pausedMessageBoxes) {
                if (!IsFinishing)
                {
                    pausedMessageBox.Show();
                }
            }
            pausedMessageBoxes.Clear ();

            if (signalReceiver == null) {
                signalReceiver = new SimpleBroadcastReceiver ((name, jsonParams) => OnReceiveSignal (name, jsonParams));
                LocalBroadcastManager localBroadcastManager = LocalBroadcastManager.GetInstance (this);
                var filter = new Android.Content.IntentFilter(PCLUtil.SignalKey);
                localBroadcastManager.RegisterReceiver (signalReceiver, filter);
            }
        }

        public void InvokeToast (string text, bool shortDelay = false, bool center = false) {
            RunOnUiThread (() => ShowToast (text, shortDelay, center));
        }
        public void ShowToast (string text, bool shortDelay = false , bool center = false) {
            var toast = Toast.MakeText (this, text, shortDelay ? ToastLength.Short : ToastLength.Long);
            if (toast != null) {
                if (center) {
                    toast.SetGravity (GravityFlags.Center, 0, 0);
                }
                toast.Show ();

            }
        }

        public void Browse (string url) {
            Intent intent = new Intent (Android.Content.Intent.ActionView);
            intent.SetData (Android.Net.Uri.Parse (url));
            StartActivity (intent);
        }
        public Task<DialogResult> ShowMessageBox (string text, DialogButtons buttons = DialogButtons.OK) {
            var tcs = new TaskCompletionSource<DialogResult> ();
            AlertDialog.Builder builder = new AlertDialog.Builder (this);
            builder.SetMessage (text);
            DialogResult cancelResult = DialogResult.Cancel;
            if (buttons == DialogButtons.OK) {
                builder.SetPositiveButton (PCLLocal.GetString ("ok"), (s, e) => {
                    tcs.TrySetResult (DialogResult.OK);
                });
            } else if (buttons == DialogButtons.OKCancel) {
                builder.SetPositiveButton (PCLLocal.GetString ("ok"), (s, e) => {
                    tcs.TrySetResult (DialogResult.OK);
                });
                builder.SetNegativeButton (PCLLocal.GetString ("cancel"), (s, e) => {
                    tcs.TrySetResult (DialogResult.Cancel);
                });
            } else if (buttons == DialogButtons.YesNo) {
                builder.SetPositiveButton (PCLLocal.GetString ("yes"), (s, e) => {
                    tcs.TrySetResult (DialogResult.Yes);
                });
                builder.SetNegativeButton (PCLLocal.GetString ("no"), (s, e) => {
                    tcs.TrySetResult (DialogResult.No);
                });
                cancelResult = DialogResult.No;
            } else if (buttons == DialogButtons.YesNoNoAsk) {
                builder.SetPositiveButton (PCLLocal.GetString ("yes"), (s, e) => {
                    tcs.TrySetResult (DialogResult.Yes);
                });
                builder.SetNegativeButton (PCLLocal.GetString ("no"), (s, e) => {
                    tcs.TrySetResult (DialogResult.No);
                });
                builder.SetNeutralButton (PCLLocal.GetString ("noask"), (sender, e) => {
                    tcs.TrySetResult (DialogResult.NoAsk);
                });
                cancelResult = DialogResult.No;
            }
            AlertDialog messageBox = builder.Create ();
            messageBox.CancelEvent += (sender, e) => {
                tcs.TrySetResult (cancelResult);
            };
            if (paused) {
                pausedMessageBoxes.Add (messageBox);
            }
            else  if (!IsFinishing)
            {
                messageBox.Show();
            }
            return tcs.Task;
        }

        BitLocker buttonLocker = new BitLocker ();
        protected bool ButtonLocked { get { return buttonLocker.Locked; } }

        public async void SafeButtonHandler (System.Action action) {
            if (!buttonLocker.TryEnter ()) {
                return;
            }
            try {
                action.Invoke();
                await Task.Delay (100).ConfigureAwait (false);
            } finally {
                buttonLocker.Exit ();
            }
        }

        public async Task SafeButtonHandlerAsync (Func<Task> asyncAction) {
            if (!buttonLocker.TryEnter ()) {
                return;
            }
            try {
                await asyncAction.Invoke ().ConfigureAwait (false);
            } finally {
                buttonLocker.Exit ();
            }
        }

        void CancelWaiting () {
            try {
                cts.Cancel ();
            } catch (Exception e) {
                PCLLogger.WriteLog (e.ToString ());
            } finally {
                PCLUtil.SendSignal ("StopButtonClicked");
            }
        }

        BitLocker waitingLocker = new BitLocker ();
        public CancellationToken ShowWaiting(bool cancellable = true) {
            if (!waitingLocker.TryEnter()) {
                var dummy = new CancellationTokenSource ();
                dummy.Cancel ();
                return dummy.Token;
            }
            if (cancellable) {
                waitingDialog = new WaitingDialog(this, PCLLocal.GetString ("waiting"), CancelWaiting);
            }
            else {
                waitingDialog = new WaitingDialog(this, PCLLocal.GetString ("waiting"), null);
            }
            cts?.Dispose();
            cts = new CancellationTokenSource();
            waitingDialog.Show();
           
            return cts.Token;
        }

        public void HideWaiting () {
            if (waitingLocker.Exit ()) {
                waitingDialog?.Dispose ();
                waitingDialog = null;
            }
        }

        CancellationTokenSource cts;
        WaitingDialog waitingDialog;

        protected override void OnDestroy () {
            HideWaiting ();
            foreach (var pausedMessageBox in pausedMessageBoxes) {
                pausedMessageBox.Cancel ();
                pausedMessageBox.Dispose ();
            }
            pausedMessageBoxes.Clear ();
            if (_webView != null) {
                _webView.RemoveAllViews ();
                _webView.Destroy ();
                _webView = null;
            }
            base.OnDestroy ();
        }

        public bool Waiting {
            get { return waitingDialog != null; }
        }

        public virtual Task<string> LoadPushId()
        {
            return Task.FromResult<string>(null);
        }
     
        public void ShowActionSheet(object fromView, params object[] pairs) {
            var list = new List<string>();
            var actions = new List<System.Action>();
            for (int i = 0; i < pairs.Length; i+=2)
            {
                var title = pairs[i] as string;
                var action = pairs[i + 1] as System.Action;
                list.Add(title);
                actions.Add(action);
            }
            list.Add(PCLLocal.GetString("cancel"));
            actions.Add(null);
            var builder = new AlertDialog.Builder(this);
            builder.SetItems(list.ToArray(), (sender, ev) => {
                var action = actions [ev.Which];
                action?.Invoke ();
            });
            builder.Show();
        }

        public Task<int> ShowActionSheetAsync(object fromView, params object[] list)
        {
            var tcs = new TaskCompletionSource<int>();
            var items = new List<string>();
            foreach(string n in list)
            {
                items.Add(n);
            }
            items.Add(PCLLocal.GetString("cancel"));
            var builder = new AlertDialog.Builder(this);
            builder.SetItems(items.ToArray(), (sender, ev) => {
                var ret = ev.Which;
                if (ret >= list.Length) ret = -1;
                tcs.TrySetResult(ret);
            });
            builder.Show();
            return tcs.Task;
        }

        public Task<string> ShowInputBox(string title, string message , string placeHolder) {
            var tcs = new TaskCompletionSource<string>();
            var builder = new AlertDialog.Builder(this);
            if (title != null) builder.SetTitle(title);
            if (message != null) builder.SetMessage(message);
            var field = new EditText(this);
            if (!string.IsNullOrEmpty(placeHolder)) 
                field.Hint = placeHolder;
            builder.SetView(field);
            builder.SetPositiveButton(PCLLocal.GetString ("ok"), (s, e) => {
                tcs.TrySetResult(field.Text);
            });
            AlertDialog messageBox = builder.Create ();
            messageBox.CancelEvent += (sender, e) => {
                tcs.TrySetResult("");
            };

            if (paused) {
                pausedMessageBoxes.Add (messageBox);
            }
            else  if (!IsFinishing)
            {
                messageBox.Show();
                ShowKeyboard(field);
            }
            return tcs.Task;
        }

        public Task<string[]> ShowInputBoxes(string title, string message, params object[] placeHolders)
        {
            var tcs = new TaskCompletionSource<string[]>();
            var builder = new AlertDialog.Builder(this);
            if (title != null) builder.SetTitle(title);
            if (message != null) builder.SetMessage(message);
            var panel = new LinearLayout(this);
            panel.Orientation = Android.Widget.Orientation.Vertical;
            var fieldList = new List<EditText>();
            foreach(string ph in placeHolders)
            {
                var field = new EditText(this);
                if (!string.IsNullOrEmpty(ph))
                    field.Hint = ph;
                fieldList.Add(field);
                panel.AddView(field);
            }
            builder.SetView(panel);
            builder.SetPositiveButton(PCLLocal.GetString("ok"), (s, e) => {
                var items = new List<string>();
                foreach (var n in fieldList) items.Add(n.Text);
                tcs.TrySetResult(items.ToArray());
            });
            var messageBox = builder.Create();
            messageBox.CancelEvent += (sender, e) => {
                tcs.TrySetResult(fieldList.ConvertAll(n => "").ToArray());
            };

            if (paused)
            {
                pausedMessageBoxes.Add (messageBox);
            }
            else if (!IsFinishing)
            {
                messageBox.Show();
                ShowKeyboard(fieldList[0]);
            }
            return tcs.Task;
        }


        private WebView webView {
            get {
                if (_webView == null) {
                    _webView = new WebView (this);
                    _webView.Settings.JavaScriptEnabled = true;
                    _webView.Settings.UserAgentString = "Mozilla/5.0 (Windows NT 6.1; Trident/7.0; rv:11.0) like Gecko";
                    _webView.AddJavascriptInterface (webViewClient, "HTMLOUT");
                    _webView.SetWebViewClient (webViewClient);
                }
                return _webView;
            }
        }
        HtmlLoaderWebViewClient webViewClient = new HtmlLoaderWebViewClient ();
        public async Task<string[]> LoadHtmlAsync(string url, CancellationToken token) {
            string html = await webViewClient.GetHtmlAsync (webView, url, token);
            if (!string.IsNullOrEmpty (html))
                return new string [] { webView.Url, html };
            else
                return null;
        }

        WebView _webView;
        class MyClickListener : Java.Lang.Object, View.IOnClickListener {
            System.Action action;
            public MyClickListener(System.Action action) {
                this.action = action;
            }
            public void OnClick(View view) {
                action();
            }
        }

        public virtual void ShowKeyboard () {
        }

        public virtual void HideKeyboard () {
        }
     
    }
}
