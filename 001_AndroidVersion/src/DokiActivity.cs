/*
 * Base activity for the app's screens. Subclasses supply a layout and a localized title through
 * ContentLayout and NavigationTitle and set up their views in OnInitView, which OnCreate calls
 * once the layout is in place. Signals and button taps are dispatched by method name through
 * reflection, first to the DokiFragment in menuFrame and then to the activity itself. It also sets
 * up localization, sounds, notification channels and App Center, and gets the Firebase push token
 * after checking Google Play services. It offers helpers for intent extras, fragments, captcha and
 * push handling.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.Fragment.App;

using Melvibex.PCLController;

using Firebase.Messaging;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using PCLDoki;

using Xamarin.Essentials;

namespace AndroidVersion
{
    public class DokiActivity : PCLControllerAndroidFragment
    {
        // Permission
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passes the results to Xamarin.Essentials so its pending permission requests
            // complete, then to the base class.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // Fragment
        NavigationBar _navigationBar;
        /// <summary>
        /// Looked up again on each access; null when menuFrame holds nothing or holds a fragment
        /// that is not a DokiFragment.
        /// </summary>
        private DokiFragment currentFragment => SupportFragmentManager.FindFragmentById(Resource.Id.menuFrame) as DokiFragment;
        protected NavigationBar navigationBar
        {
            get
            {
                // Cached after the first successful lookup; a layout without navigationBar gives
                // null and is searched again on the next access.
                if (_navigationBar == null)
                    _navigationBar = FindViewById<NavigationBar>(Resource.Id.navigationBar);
                return _navigationBar;
            }
        }

        protected virtual string NavigationTitle => null;
        /// <summary>
        /// A value of 0 skips SetContentView and a null title skips the navigation bar, so
        /// LoadingActivity, which overrides neither, sets no layout.
        /// </summary>
        protected virtual int ContentLayout => 0;

        // Life cycle
        protected virtual void OnInitView(Bundle savedInstanceState) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
			// Coloring the status bar needs API 21, and the DrawsSystemBarBackgrounds flag must be
			// set for the color to apply.
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Android.Graphics.Color.Rgb(255, 129, 97));
			}

            base.OnCreate(savedInstanceState);

			var layout = ContentLayout;
			if (layout > 0)
            {
                SetContentView(layout);
            }

            var title = NavigationTitle;
			if (title != null)
			{
                navigationBar.SetLocalizedTitleText(title);
			}

			// Runs last, so subclasses can find their views and already have the title set.
			OnInitView(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Every notification posted by the app is cleared whenever any of its screens comes to
            // the foreground.
            CancelNotification();
        }

        private void CancelNotification()
        {
            var manager = (NotificationManager)GetSystemService(Service.NotificationService);
            manager.CancelAll();
        }

        /// <summary>
        /// Calls the public method named by the signal, first on the current fragment and then on
        /// this activity. jsonParams is deserialized as the argument array. For example, name
        /// PushRefresh with null params calls a parameterless PushRefresh(). A match on the
        /// fragment ends the search, and a name found nowhere is ignored.
        /// </summary>
        protected override void OnReceiveSignal(string name, string jsonParams)
        {
            MethodInfo method = null;

            if (currentFragment != null)
            {
                method = currentFragment.GetType().GetMethod(name);
                if (method != null)
                {
                    method.Invoke(currentFragment, jsonParams == null ? null : JsonHelper.ToJsonObject<object[]>(jsonParams));
                    return;
                }
            }

            method = GetType().GetMethod(name);
            if (method != null)
            {
                method.Invoke(this, jsonParams == null ? null : JsonHelper.ToJsonObject<object[]>(jsonParams));
            }
        }

        /// <summary>
        /// The handler name comes from the view's Tag unless one is passed, and blank names do
        /// nothing. Methods whose names start with SBC_ receive the tapped view as their only
        /// argument, and the others get none. A returned Task is awaited inside the
        /// SafeButtonHandlerAsync callback.
        /// </summary>
        private void CallButtonHandler(View view, string handlerName = null)
        {
            if (handlerName == null)
                handlerName = (string)view.Tag;

            if (string.IsNullOrWhiteSpace(handlerName))
                return;

            SafeButtonHandlerAsync(async () =>
            {
                MethodInfo method = null;
                if (currentFragment != null)
                {
                    method = currentFragment.GetType().GetMethod(handlerName);
                    if (method != null)
                    {
                        object[] vparam = null;
                        if (handlerName.StartsWith("SBC_"))
                            vparam = new object[] { view };
                        var mtask = method.Invoke(currentFragment, vparam) as Task;
                        if (mtask != null)
                            await mtask;
                        return;
                    }
                }

                method = GetType().GetMethod(handlerName);
                if (method != null)
                {
                    object[] vparam = null;
                    if (handlerName.StartsWith("SBC_"))
                        vparam = new object[] { view };
                    var mtask = method.Invoke(this, vparam) as Task;
                    if (mtask != null)
                        await mtask;
                }
            });
        }

        /// <summary>
        /// Export makes these methods callable by name from Java, as layout onClick attributes
        /// require.
        /// </summary>
        [Java.Interop.Export()]
        public void PictureClicked(View view)
        {
            CallButtonHandler(view, "SBC_PictureClicked");
        }

        [Java.Interop.Export()]
        public void SafeButtonClick(View view)
        {
            CallButtonHandler(view);
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26.
            if ((int)Android.OS.Build.VERSION.SdkInt < 26)
                return;

            // Four channels of equal importance that differ only in feedback: default plays the
            // raw new_alarm sound and vibrates, SOUND ONLY plays the sound, VIBRATION ONLY
            // vibrates, and MUTE does neither. SetSound(null, null) turns sound off.
            var channelDefault = new NotificationChannel(DokiKeyNames.FCMDefaultChannel, "DEFAULT", NotificationImportance.High);
            channelDefault.SetShowBadge(true);
            channelDefault.EnableVibration(true);
            channelDefault.SetSound(Android.Net.Uri.Parse("android.resource://com.welrelio.dokidokipostbox/" + Resource.Raw.new_alarm), null);
            channelDefault.LockscreenVisibility = NotificationVisibility.Private;

            var manager = (NotificationManager)GetSystemService(Service.NotificationService);
            manager.CreateNotificationChannel(channelDefault);

            var channelSound = new NotificationChannel(DokiKeyNames.FCMSoundOnlyChannel, "SOUND ONLY", NotificationImportance.High);
            channelSound.SetShowBadge(true);
            channelSound.SetSound(Android.Net.Uri.Parse("android.resource://com.welrelio.dokidokipostbox/" + Resource.Raw.new_alarm), null);
            channelSound.LockscreenVisibility = NotificationVisibility.Private;
            manager.CreateNotificationChannel(channelSound);

            var channelVib = new NotificationChannel(DokiKeyNames.FCMVibOnlyChannel, "VIBRATION ONLY", NotificationImportance.High);
            channelVib.SetShowBadge(true);
            channelVib.EnableVibration(true);
            channelVib.SetSound(null, null);
            channelVib.LockscreenVisibility = NotificationVisibility.Private;
            manager.CreateNotificationChannel(channelVib);

            var channelMute = new NotificationChannel(DokiKeyNames.FCMMuteChannel, "MUTE", NotificationImportance.High);
            channelMute.SetShowBadge(true);
            channelMute.SetSound(null, null);
            channelMute.LockscreenVisibility = NotificationVisibility.Private;
            manager.CreateNotificationChannel(channelMute);
        }

        protected override void OnInitPCL()
        {
            // Loads the string tables from the assembly holding DokiController and applies the
            // saved language, so localized lookups made afterwards use it.
            PCLLocal.LoadTable(typeof(DokiController).Assembly);
            PCLLocal.CurrentLanguage = DokiOption.Language;

            SoundPlayer.Loading();
            CreateNotificationChannel();

			#region Azure App center
            AppCenter.Start("YOUR_APPCENTER_SECRET", typeof(Analytics), typeof(Crashes));
			#endregion
        }

        // Flow
        public void AddFragment(Type fragmentType, params object[] keyValueList)
        {
            var fragment = Activator.CreateInstance(fragmentType) as AndroidX.Fragment.App.Fragment;
            if (keyValueList.Length > 0)
            {
                var args = new Bundle();
                for (int i = 0; i < keyValueList.Length; i += 2)
                {
                    string key = keyValueList[i] as string;
                    string value = keyValueList[i + 1] as string;
                    args.PutString(key, value);
                }
                fragment.Arguments = args;
            }

            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.SetTransition((int)Android.App.FragmentTransit.FragmentOpen);
            transaction.Add(Resource.Id.menuFrame, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        /// <summary>
        /// Works like AddFragment but replaces menuFrame's content. Exceptions while creating or
        /// committing are logged rather than thrown, and then no fragment is shown.
        /// </summary>
        public void ReplaceFragment(Type fragmentType, params object[] keyValueList)
        {
            try
            {
                var fragment = Activator.CreateInstance(fragmentType) as AndroidX.Fragment.App.Fragment;
                if (keyValueList.Length > 0)
                {
                    var args = new Bundle();
                    for (int i = 0; i < keyValueList.Length; i += 2)
                    {
                        string key = keyValueList[i] as string;
                        string value = keyValueList[i + 1] as string;
                        args.PutString(key, value);
                    }
                    fragment.Arguments = args;
                }

                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.SetTransition((int)Android.App.FragmentTransit.FragmentOpen);
                transaction.Replace(Resource.Id.menuFrame, fragment);
                transaction.AddToBackStack(null);
                transaction.Commit();
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        // Resources
        public void BindText(string localKey, string viewId = null)
        {
            if (viewId == null)
                viewId = localKey;

            // A viewId with no matching Resource.Id field throws here; a field whose view is not
            // in the current layout is skipped.
            var id = (int)typeof(Resource.Id).GetField(viewId).GetValue(null);
            var view = FindViewById<Android.Widget.TextView>(id);
            if (view != null)
            {
                view.Text = PCLLocal.GetString(localKey);
            }
        }

		#region FCM
		/// <summary>
		/// Set by TestIfGooglePlayServicesIsInstalled and completed either by OnActivityResult with
		/// RequestCode.GCMHandler or by the error dialog's cancel event.
		/// </summary>
		TaskCompletionSource<bool> forGooglePlayService;

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            switch (requestCode)
            {
                case RequestCode.GCMHandler:
                    {
                        if (resultCode == Result.Ok)
                            forGooglePlayService.TrySetResult(true);
                        else
                            forGooglePlayService.TrySetResult(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Resolves true at once when Play services are usable. For a problem the user can fix, it
        /// shows Google's error dialog and resolves true only if that dialog's activity returns Ok,
        /// and false on any other result or on cancel. Any other problem resolves false.
        /// </summary>
        protected Task<bool> TestIfGooglePlayServicesIsInstalled()
        {
            int queryResult = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (queryResult == Android.Gms.Common.ConnectionResult.Success)
            {
                return Task.FromResult(true);
            }

            if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
            {
                forGooglePlayService = new TaskCompletionSource<bool>();

                Android.App.Dialog errorDialog = Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorDialog(this, queryResult, RequestCode.GCMHandler);

                if (errorDialog != null)
                {
                    errorDialog.CancelEvent += (sender, e) => forGooglePlayService.TrySetResult(false);
                    errorDialog.Show();
                }

                return forGooglePlayService.Task;
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Returns the FCM token prefixed with [fcm]; for example, token abc gives [fcm]abc. It
        /// returns an empty string when Play services are unavailable, when the token comes back
        /// empty, or when anything throws. The token arrives when FCMTokenListener completes tcs.
        /// </summary>
        public override async Task<string> LoadPushId()
        {
            try
            {
                var googleServiceAvailable = await TestIfGooglePlayServicesIsInstalled();
                if (!googleServiceAvailable)
                    return string.Empty;

                var tcs = new TaskCompletionSource<string>();
                var listener = new FCMTokenListener(tcs);
                FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(listener);

                var pushId = await tcs.Task;
                if (string.IsNullOrEmpty(pushId))
                    return string.Empty;

                return "[fcm]" + pushId;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
		#endregion

		#region Navigation & Event
		protected async Task StartMainActivity()
        {
            ShowWaiting(false);

            // 홈보드
            await DokiController.SyncHomeBoard();

            // 편지함 동기화
            string msg = await DokiController.SyncInbox();
            // The push id is synced only when the inbox sync returns no message; otherwise that
            // message is shown. MainActivity starts in both cases.
            if (string.IsNullOrEmpty(msg))
            {
                await DokiController.SyncPushId(this);
                HideWaiting();
            }
            else
            {
                HideWaiting();
                await ShowMessageBox(msg, DialogButtons.OK);
            }

            StartActivity(typeof(MainActivity));
        }

        /// <summary>
        /// keyNamePairs alternates keys and values; unlike AddFragment, the casts throw on entries
        /// that are not strings.
        /// </summary>
        public void StartActivity(Type type, params object[] keyNamePairs)
        {
            var intent = new Intent(this, type);
            for (var i = 0; i < keyNamePairs.Length; i += 2)
            {
                string key = (string)keyNamePairs[i];
                string value = (string)keyNamePairs[i + 1];

                intent.PutExtra(key, value);
            }

            StartActivity(intent);
        }

        public void StartActivityForResult(Type type, int requestCode, params object[] keyNamePairs)
        {
            var intent = new Intent(this, type);
            for (var i = 0; i < keyNamePairs.Length; i += 2)
            {
                string key = (string)keyNamePairs[i];
                string value = (string)keyNamePairs[i + 1];

                intent.PutExtra(key, value);
            }

            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Lets only one new-message check run at a time; pushes that arrive meanwhile still clear
        /// notifications but are then dropped.
        /// </summary>
        BitLocker pushLocker = new BitLocker();

        protected void PushAlarm()
        {
            SoundPlayer.Play("new");

            if (DokiOption.Vibrate)
                SoundPlayer.Vibrate();

            this.ShowLocalizedToast("new_alarm");
        }

        /// <summary>
        /// Virtual so that LoadingActivity can ignore pushes. Notifications are cleared before the
        /// lock is tried, so they are cleared even for a dropped push.
        /// </summary>
        public virtual async void PushReceived()
        {
            CancelNotification();

            if (!pushLocker.TryEnter())
                return;

            bool hasNew = await DokiController.CheckNewMessage();
            if (hasNew)
            {
                PushAlarm();
                PCLUtil.SendSignal("PushRefresh");
            }

            pushLocker.Exit();
        }

        public void SyncPush()
        {
            if (DokiController.HasAccessToken)
            {
                // Runs without awaiting, and only when the user has an access token.
                PCLNetwork.SupressWarning(DokiController.SyncPushId(this));
            }
        }
		#endregion

		#region Captcha
		/// <summary>
		/// The outcome arrives in OnActivityResult with RequestCode.Captcha, which is where
		/// AgreeActivity handles it.
		/// </summary>
		public void ShowCaptcha()
        {
            StartActivityForResult(typeof(CaptchaActivity), RequestCode.Captcha);
        }
		#endregion
	}
}
