/*
 * Compose screen for a new postcard, sent locally or worldwide depending on the "target" intent
 * extra, to a chosen recipient gender. The draft is loaded from DokiOption.LastWriting on open and
 * saved back on back press. Each gender choice is stored in DokiOption.TargetGender and shown by
 * swapping the three button images. Sending calls DokiController.NewPostcard and acts only on the
 * results 1 and -1.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using System;
using System.Threading.Tasks;
using PCLDoki;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustResize)]
    public class WriteActivity: DokiActivity
    {
        private EditText input;
        /// <summary>
        /// This is true only when the extra is exactly "local"; a missing extra or any other value
        /// means worldwide. The intent is read again on every access.
        /// </summary>
        private bool domestic { get { return Intent.GetStringExtra("target") == "local"; } }
        private ImageView toAnyButton;
        /// <summary>
        /// Each button is looked up once on first use and then cached, so the getter only works
        /// after the content view has been set.
        /// </summary>
        private ImageView ToAnyButton
        {
            get
            {
                if (toAnyButton == null)
                {
                    toAnyButton = FindViewById<ImageView>(Resource.Id.toAnyButton);
                }
                return toAnyButton;
            }
        }

        private ImageView toMaleButton;
        private ImageView ToMaleButton
        {
            get
            {
                if (toMaleButton == null)
                {
                    toMaleButton = FindViewById<ImageView>(Resource.Id.toMaleButton);
                }
                return toMaleButton;
            }
        }

        private ImageView toFemaleButton;
        private ImageView ToFemaleButton
        {
            get
            {
                if (toFemaleButton == null)
                {
                    toFemaleButton = FindViewById<ImageView>(Resource.Id.toFemaleButton);
                }
                return toFemaleButton;
            }
        }

        protected override int ContentLayout { get { return Resource.Layout.activity_write; } }
        protected override string NavigationTitle { get { return PCLLocal.GetString(R.String.app_name); } }

        protected override void OnInitView(Bundle savedInstanceState){
            if(domestic) {
                navigationBar.SetLocalizedTitleText(R.String.DDPS2_MainMenu_SendLocal);
            }
            else {
                navigationBar.SetLocalizedTitleText(R.String.DDPS2_MainMenu_SendWorld);
            }

            navigationBar.SetLocalizedRightButtonText(R.String.DDPS2_SendPost);

            BindText(R.String.DDPS2_SendPost, null);

            input = FindViewById<EditText>(Resource.Id.input);
            string text = DokiOption.LastWriting;
            if(!string.IsNullOrEmpty(text)) {
                input.Append(text);
            }

            // The stored gender is applied at start so the button images match the last choice.
            SetTarget(DokiOption.TargetGender);
        }

        public async Task SendButtonClicked() {
            long result = await DokiController.NewPostcard(this, input.Text, domestic);
            // The result 1 means sent: sound, MoneyEngine.ShowTime and the confirmation box run in
            // turn, then the screen closes. The result -1 shows the captcha. Any other value
            // leaves the screen and its text as they are.
            if(result == 1L) {
                SoundPlayer.Play("send");
                await MoneyEngine.ShowTime();
                await this.ShowLocalizedMessageBox(R.String.DDPS2_SentPostcard, DialogButtons.OK);
                Finish();
            }
            else if(result == -1L) {
                ShowCaptcha();
            }
        }

        public Task NavRightButtonClicked() {
            return SendButtonClicked();
        }

        public void ToAnyButtonClicked() {
            // The gender codes are 0 for anyone, 1 for male and 2 for female.
            SetTarget(0);
        }

        public void ToMaleButtonClicked() {
            SetTarget(1);
        }

        public void ToFemaleButtonClicked() {
            SetTarget(2);
        }

        /// <summary>
        /// For example, gender 1 gives globalOff, maleHere and femaleThere. A value outside 0 to 2
        /// turns all three buttons to their off images but is still stored.
        /// </summary>
        private void SetTarget(int gender) {
            DokiOption.TargetGender = gender;
            ToAnyButton.SetImageResource(gender == 0 ? Resource.Drawable.globalDefault : Resource.Drawable.globalOff);
            ToMaleButton.SetImageResource(gender == 1 ? Resource.Drawable.maleHere : Resource.Drawable.maleThere);
            ToFemaleButton.SetImageResource(gender == 2 ? Resource.Drawable.femaleHere : Resource.Drawable.femaleThere);
        }

        public override void OnBackPressed() {
            // This saves the draft the same way as the reply screen: trimmed, and only if
            // something is left.
            string currentText = input.Text.TrimEnd();
            if(!string.IsNullOrEmpty(currentText)) {
                DokiOption.LastWriting = currentText;
            }
            base.OnBackPressed();
        }
    }
}
