/*
 * Shows the terms of use, privacy policy and EULA texts and leads first-run users from agreement
 * through a captcha to gender selection. When another screen opens it for a result, it only shows
 * the texts and the agree button closes it. Otherwise the button opens CaptchaActivity, and a
 * successful captcha result starts GenderActivity and closes this screen.
 */
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Melvibex.PCLController;

using PCLDoki;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class AgreeActivity : DokiActivity
    {
        /// <summary>
        /// True when this screen was started for a result, as from an options screen; then no
        /// captcha step follows the agree button.
        /// </summary>
        bool forOption = false;

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.agree;
        protected override string NavigationTitle => PCLLocal.GetString("app_name");

        protected override void OnInitView(Bundle savedInstanceState)
        {
            forOption = (CallingActivity != null);

            this.BindText("DDPS2_TermsOfUse");
            this.BindText("DDPS2_TermsOfUse_Detail");
            this.BindText("DDPS2_PrivacyPolicy");
            if (forOption)
            {
                // For Korean, the view with id DDPS2_PrivacyPolicy_Detail gets the text of key
                // DDPS2_PrivacyPolicy_Detail2 instead of its own key.
                if (PCLLocal.CurrentLanguage == "ko")
                    this.BindText("DDPS2_PrivacyPolicy_Detail2", "DDPS2_PrivacyPolicy_Detail");
                else
                    this.BindText("DDPS2_PrivacyPolicy_Detail");
                // The agree button gets the generic ok string, because in this mode it only closes
                // the screen.
                this.BindText("ok", "DDPS2_AgreeButton");
            }
            else
            {
                this.BindText("DDPS2_PrivacyPolicy_Detail");
                this.BindText("DDPS2_AgreeButton");
            }
            this.BindText("DDPS2_EULA");
            this.BindText("DDPS2_EULA_Detail");
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only a successful captcha moves on; a canceled one leaves the user here to agree
            // again.
            if (requestCode == RequestCode.Captcha && resultCode == Result.Ok)
            {
                StartActivity(typeof(GenderActivity));
                Finish();
            }
        }

        // Events -----------------------------------------------
        public void DDPS2_AgreeButton()
        {
            if (forOption)
            {
                Finish();
                return;
            }

            ShowCaptcha();
        }
    }
}
