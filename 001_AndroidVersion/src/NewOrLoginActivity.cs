/*
 * Start screen that lets the user create a new user or sign in with Facebook or Google. Each path
 * awaits a DokiController call. Only on success does it start the main activity and then finish
 * this one, so a failed attempt leaves the user here. Any login flow still open is cancelled when
 * the screen is destroyed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using System;
using System.Threading.Tasks;
using PCLDoki;
using Melvibex.PCLController;

namespace AndroidVersion {
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class NewOrLoginActivity : DokiActivity {
        protected override int ContentLayout { get { return Resource.Layout.activity_newOrLogin; } }
        protected override string NavigationTitle { get { return PCLLocal.GetString(R.String.app_name); } }

        protected override void OnInitView(Bundle savedInstanceState) {
            // The string ids bound here match the names of the public DDPS2_Start and DDPS2_Login
            // methods below.
            BindText(R.String.DDPS2_Start, null);
            BindText(R.String.DDPS2_Start_Detail, null);

            BindText(R.String.DDPS2_Login, null);
            BindText(R.String.DDPS2_Login_Detail, null);
        }

        public async Task DDPS2_Start() {
            // The new user is created with the gender and locale already stored in DokiOption.
            bool result = await DokiController.TryNewUser(this, DokiOption.Gender, DokiOption.Locale);
            if(result) {
                // StartMainActivity is awaited before Finish, so this screen stays until the main
                // activity has been started.
                await StartMainActivity();
                this.Finish();
            }
        }

        public void DDPS2_Login() {
            // Each option name is paired with the action it runs.
            this.ShowLocalizedActionSheet(null,
                nameof(R.String.DDPS2_Option_AccountFacebook), new Action(FacebookClicked),
                nameof(R.String.DDPS2_Option_AccountGoogle), new Action(GoogleClicked));
        }

        private void GoogleClicked() {
            GoogleLogin.ShowLogin(this, AfterGoogleLogin);
        }

        private void AfterGoogleLogin(string callback) {
            // The Google result is handled inside SafeButtonHandlerAsync, which takes the async
            // lambda.
            SafeButtonHandlerAsync(async () => {
                bool result = await DokiController.LoginToGoogle(this, callback);
                if(result) {
                    await StartMainActivity();
                    this.Finish();
                }
            });
        }

        private void FacebookClicked() {
            FacebookLogin.ShowLogin(this, AfterFacebookLogin);
        }

        private async void AfterFacebookLogin(string callback) {
            // The provider's callback string is passed unchanged to DokiController to finish the
            // login.
            bool result = await DokiController.LoginToFacebook(this, callback);
            if(result) {
                await StartMainActivity();
                this.Finish();
            }
        }

        private DateTime backButtonPressed;

        public override void OnBackPressed() {
            // This uses the same 3.5-second double press as the main screen, and backButtonPressed
            // starts at MinValue, so the first press only shows the toast.
            if((DateTime.Now - backButtonPressed).TotalSeconds < 3.5) {
                base.OnBackPressed();
            }
            else {
                backButtonPressed = DateTime.Now;
                this.ShowLocalizedToast("back_confirm");
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // The Google and Facebook logins are cancelled after base.OnDestroy, so no flow for
            // either provider stays open once the screen is gone.
            GoogleLogin.Cancel();
            FacebookLogin.Cancel();
        }
    }
}
