/*
 * Lets the user pick a gender, coded 1 for male and 2 for female. When opened for a result, the
 * choice is sent with DokiController.ChangeGender and Result.Ok is returned on success. In the
 * first-run flow the choice is stored in DokiOption.Gender and NewOrLoginActivity is started.
 * Either way the screen closes. In the first-run flow, leaving with Back takes two presses within
 * 3.5 seconds.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Melvibex.PCLController;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class GenderActivity : DokiActivity
    {
        bool forOption = false;

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.gender;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Gender_Title");

        protected override void OnInitView(Bundle savedInstanceState)
        {
            this.BindText("DDPS2_Male");
            this.BindText("DDPS2_Female");

            forOption = (CallingActivity != null);
        }

        // Back key (finish app)
        DateTime backButtonPressed = DateTime.MinValue;

		// Events -----------------------------------------------
		public async Task FemaleClicked()
        {
            if (forOption)
            {
                bool result = await PCLDoki.DokiController.ChangeGender(this, 2);
                if (result)
                {
                    SetResult(Result.Ok);
                }
            }
            else
            {
                PCLDoki.DokiOption.Gender = 2;
                StartActivity(typeof(NewOrLoginActivity));
            }
            // Closes whether or not ChangeGender succeeded; a failure reaches the caller as a
            // canceled result.
            Finish();
        }

        public async Task MaleClicked()
        {
            if (forOption)
            {
                bool result = await PCLDoki.DokiController.ChangeGender(this, 1);
                if (result)
                {
                    SetResult(Result.Ok);
                }
            }
            else
            {
                PCLDoki.DokiOption.Gender = 1;
                StartActivity(typeof(NewOrLoginActivity));
            }
            Finish();
        }

        public override void OnBackPressed()
        {
            if (forOption)
            {
                base.OnBackPressed();
                return;
            }

            // For example, a press at 0 s shows the toast, a press at 2 s leaves, and a press at 5
            // s instead shows the toast again and restarts the window.
            if ((DateTime.Now - backButtonPressed).TotalSeconds < 3.5)
            {
                base.OnBackPressed();
                return;
            }

            backButtonPressed = DateTime.Now;
            this.ShowLocalizedToast("back_confirm");
        }
    }
}
