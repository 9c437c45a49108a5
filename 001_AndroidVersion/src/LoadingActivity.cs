/*
 * Launcher splash screen kept out of history. On each resume, if it is the root of its task, it
 * runs DokiController.Loading and then closes if loading did not start, goes through
 * StartMainActivity when an access token exists, or opens AgreeActivity. If it is not the task
 * root, it closes at once. Back presses and pushes are ignored while it shows.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Melvibex.PCLController;
using AndroidX.AppCompat.App;

using PCLDoki;

namespace AndroidVersion
{
    [Activity(MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, Theme = "@style/Theme.Splash", NoHistory = true)]
    public class LoadingActivity : DokiActivity
    {
        protected override void OnResume()
        {
            base.OnResume();

            if (IsTaskRoot)
            {
                // Started without awaiting, because OnResume cannot be async.
                PCLNetwork.SupressWarning(Loading());
            }
            else
            {
                Finish();
                return;
            }
        }

        private async Task Loading()
        {
            bool started = await DokiController.Loading(this);
            if (!started)
            {
                Finish();
            }
            else if (DokiController.HasAccessToken)
            {
                await StartMainActivity();
            }
            else
            {
                StartActivity(typeof(AgreeActivity));
            }
        }

        // Back key (finish app)
        public override void OnBackPressed()
        {
        }

		// Block during loading
		public override void PushReceived()
		{
		}
    }
}
