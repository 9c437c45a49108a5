/*
 * A contact form. Pressing send, or the right button that delegates to it, sends the text typed in
 * InputText with DokiController.ContactUs. On success it plays the send sound, waits for the user
 * to close a confirmation box, and then closes. On failure the screen stays open with the text
 * unchanged.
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
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class ContactActivity : DokiActivity
    {
        EditText input;

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.contact;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Option_Contact");

        protected override void OnInitView(Bundle savedInstanceState)
        {
            navigationBar.SetLocalizedRightButtonText("DDPS2_SendPost");

            input = FindViewById<EditText>(Resource.Id.InputText);

            this.BindText("DDPS2_SendPost");
        }

        public async Task SendButtonClicked()
        {
            bool result = await PCLDoki.DokiController.ContactUs(this, input.Text);
            if (result)
            {
                SoundPlayer.Play("send");

                // The box is awaited, so Finish runs only after the user dismisses it.
                await this.ShowLocalizedMessageBox("DDPS2_SentContact", DialogButtons.OK);
                Finish();
            }
        }

        /// <summary>
        /// Delegates to SendButtonClicked so both entry points send the same way.
        /// </summary>
        public Task NavRightButtonClicked()
        {
            return SendButtonClicked();
        }
    }
}
