/*
 * Hosts the app's main screen. It starts the ad SDK, adds a banner ad to the banner frame, starts
 * MoneyEngine and shows MainMenuFragment on first creation. The banner load callbacks switch
 * visibility between the live banner and a default image. An intent with an "exit" extra closes
 * every activity in the task, whether it arrives at creation or later through OnNewIntent. Back
 * pops fragments, and once one or none is left it needs a second press within 3.5 seconds to
 * finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Melvibex.PCLController;
using Com.Ironsource.Adapters.Supersonicads;
using Com.Ironsource.Mediationsdk;
using Com.Ironsource.Mediationsdk.Adunit.Adapter.Utility;
using Com.Ironsource.Mediationsdk.Logger;
using Com.Ironsource.Mediationsdk.Sdk;
using Com.Ironsource.Mediationsdk.Utils;
using Com.Ironsource.Mediationsdk.Config;
using PCLDoki;
using ImageViews.Photo;
using System;
using Xamarin.Essentials;

namespace AndroidVersion
{
    /// <summary>
    /// Because of SingleTask, relaunching while this activity exists goes to OnNewIntent instead of
    /// creating a new instance, so the exit check is needed in both places.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class MainActivity: DokiActivity, ILevelPlayBannerListener
    {
        /// <summary>
        /// The banner is null before OnInitView creates it and after OnDestroy, and both ad
        /// callbacks check for that.
        /// </summary>
        private IronSourceBannerLayout mBanner;
        private ImageView defaultBanner;
        protected override int ContentLayout { get { return Resource.Layout.activity_main; } }

        /// <summary>
        /// This starts at DateTime.MinValue, so the first back press always shows the toast instead
        /// of finishing.
        /// </summary>
        private DateTime backButtonPressed;

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            if (intent.HasExtra("exit"))
            {
                // The current language is reset to the stored option before FinishAffinity closes
                // this activity and the ones below it in the task.
                PCLLocal.CurrentLanguage = DokiOption.Language;
                FinishAffinity();
            }
        }

        /// <summary>
        /// The click, leave, dismiss and present callbacks are required by ILevelPlayBannerListener
        /// and do nothing here.
        /// </summary>
        public void OnAdClicked(AdInfo adInfo)
        {
        }

        public void OnAdLeftApplication(AdInfo adInfo)
        {
        }

        public void OnAdScreenDismissed(AdInfo adInfo)
        {
        }

        public void OnAdScreenPresented(AdInfo adInfo)
        {
        }

        public void OnAdLoaded(AdInfo adInfo)
        {
            // RunOnUiThread moves the visibility changes onto the UI thread and runs them at once
            // if already on it.
            RunOnUiThread(() =>
            {
                // A callback that arrives after OnDestroy nulled the banner is ignored.
                if (mBanner == null)
                    return;

                // The views swap only while the default image is showing, so repeated loads change
                // nothing.
                if (defaultBanner.Visibility == ViewStates.Visible)
                {
                    mBanner.Visibility = ViewStates.Visible;
                    defaultBanner.Visibility = ViewStates.Gone;
                }
            });
        }

        public void OnAdLoadFailed(IronSourceError ironSourceError)
        {
            RunOnUiThread(() => {
                if (mBanner == null)
                    return;

                // This mirrors OnAdLoaded: the default image returns only if the banner was the
                // one showing.
                if (mBanner.Visibility == ViewStates.Visible)
                {
                    defaultBanner.Visibility = ViewStates.Visible;
                    mBanner.Visibility = ViewStates.Gone;
                }
            });
        }

        protected override void OnInitView(Bundle savedInstanceState)
        {
            // This handles a cold start with the exit extra, and the return skips all ad and
            // fragment setup.
            if (Intent.HasExtra("exit"))
            {
                PCLLocal.CurrentLanguage = DokiOption.Language;
                FinishAffinity();
                return;
            }

            ConfigFile.GetConfigFile().SetPluginData("Xamarin", IronSourceUtils.SDKVersion, "10.0");
            SupersonicConfig.ConfigObj.ClientSideCallbacks = true;

            IronSource.Init(this, "YOUR_IRONSOURCE_APP_KEY", IronSource.AD_UNIT.Banner);

            FrameLayout mBannerParentLayout = FindViewById<FrameLayout>(Resource.Id.bannerLayout);
            defaultBanner = FindViewById<ImageView>(Resource.Id.mainImage);

            mBanner = IronSource.CreateBanner(this, ISBannerSize.Banner);
            FrameLayout.LayoutParams layoutParams = new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            // Index 0 puts the banner first among the frame's children, so any other child of the
            // frame draws over it.
            mBannerParentLayout.AddView(mBanner, 0, layoutParams);

            // The listener is attached before LoadBanner so the load result reaches OnAdLoaded or
            // OnAdLoadFailed.
            mBanner.LevelPlayBannerListener = this;
            IronSource.LoadBanner(mBanner);

            IronSource.Init(this, "YOUR_IRONSOURCE_APP_KEY", IronSource.AD_UNIT.Interstitial);

            IronSource.ShouldTrackNetworkState(this, true);

            MoneyEngine.Start();

            // On recreation the fragment manager restores its own fragments, so the menu is added
            // only when there is no saved state.
            if (savedInstanceState == null)
            {
                ReplaceFragment(typeof(MainMenuFragment));
            }
        }

        protected override void OnPause()
        {
            // The SDK is paused before the base pause and resumed after the base resume, so its
            // calls wrap the activity's own.
            IronSource.OnPause(this);
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            IronSource.OnResume(this);
        }

        protected override void OnDestroy()
        {
            if (mBanner != null)
            {
                mBanner.BannerListener = null;
                IronSource.DestroyBanner(mBanner);
                // Clearing the field makes any late ad callback return at its null check.
                mBanner = null;
            }

            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // With more than one entry one fragment is popped; otherwise back goes to the
            // double-press exit.
            if (SupportFragmentManager.BackStackEntryCount > 1)
            {
                SupportFragmentManager.PopBackStack();
            }
            else
            {
                // For example, a press at 10.0 s stores the time and shows the toast; a press at
                // 12.5 s is 2.5 s later, under 3.5, so it finishes; a press at 14.0 s instead
                // would be 4.0 s later and only show the toast again.
                if ((DateTime.Now - backButtonPressed).TotalSeconds < 3.5)
                {
                    Finish();
                }
                else
                {
                    backButtonPressed = DateTime.Now;
                    this.ShowLocalizedToast("back_confirm");
                }
            }
        }

        public void AirComixBannerClicked()
        {
            // The market URI is handed to Browse to open a store listing.
            Browse("market://details?id=com.melvibex.aircomix");
        }
    }
}
