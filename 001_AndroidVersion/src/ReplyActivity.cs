/*
 * Compose screen for replying to one message, identified by the MessageNo extra, with an optional
 * photo. Unsent text is saved to DokiOption.LastWriting on back and loaded into the input on open.
 * The photo path survives recreation through the saved instance state. A captured or chosen photo
 * is rotated and resized, rejected above a size limit, and shown as a thumbnail with an X button
 * that removes it. Sending calls DokiController.ReplyPost and, on success, returns the new message
 * number to the caller.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using PCLDoki;
using System;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Essentials;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.StateAlwaysVisible | SoftInput.AdjustResize)]
    public class ReplyActivity: DokiActivity
    {
        /// <summary>
        /// The lock lets only one of TakePhoto and ChoosePhoto run at a time, so a second tap while
        /// a picker is open returns at once.
        /// </summary>
        BitLocker photoLocker = new BitLocker();
        protected override int ContentLayout { get { return Resource.Layout.activity_reply; } }
        protected override string NavigationTitle { get { return PCLLocal.GetString(R.String.DDPS2_Reply); } }

        private EditText input;
        private long msgNo;
        private string fileToUpload;
        private ImageView photoView;
        private Bitmap uploadBitmap;
        private TextView XButton;

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Only a path that is not blank is saved, so a removed attachment stays removed after
            // recreation.
            if(!string.IsNullOrWhiteSpace(fileToUpload)) {
                outState.PutString(DokiKeyNames.PhotoFileName, fileToUpload);
            }

            base.OnSaveInstanceState(outState);
        }


        protected override void OnInitView(Bundle savedInstanceState) {
            navigationBar.SetLocalizedRightButtonText(R.String.DDPS2_SendPost);
            msgNo = Intent.GetLongExtra(DokiKeyNames.MessageNo, 0);
            // A missing extra reads as 0, so the screen closes when there is no message to answer.
            if(msgNo == 0) {
                this.Finish();
                return;
            }

            BindText(R.String.DDPS2_PhotoButton, null);
            BindText(R.String.DDPS2_SendPost, null);

            photoView = FindViewById<ImageView>(Resource.Id.photoView);
            XButton = FindViewById<TextView>(Resource.Id.XButton);

            input = FindViewById<EditText>(Resource.Id.input);
            string text = DokiOption.LastWriting;
            if(!string.IsNullOrEmpty(text)) {
                input.Append(text);
            }

            // On first creation there is no bundle and so no attachment. On recreation the saved
            // path is decoded again and dropped if decoding fails.
            fileToUpload = savedInstanceState == null ? null : savedInstanceState.GetString(DokiKeyNames.PhotoFileName);
            if(!string.IsNullOrEmpty(fileToUpload)) {
                uploadBitmap = ImageHelper.DecodeBitmap(fileToUpload, 100, 100);
                if(uploadBitmap != null) {
                    photoView.Visibility = ViewStates.Visible;
                    XButton.Visibility = ViewStates.Visible;

                    photoView.SetImageBitmap(uploadBitmap);
                }
                else {
                    fileToUpload = null;
                }
            }
        }

        public async Task SendButtonClicked() {
            // ReplyPost returning msgNo means not sent, so the screen stays. A negative value asks
            // for the captcha. Any other value is passed back to the caller as
            // DokiKeyNames.MessageNo.
            long nextMsgNo = await DokiController.ReplyPost(this, msgNo, input.Text, fileToUpload);
            if(nextMsgNo == msgNo) {
                return;
            }

            if(nextMsgNo < 0) {
                ShowCaptcha();
                return;
            }

            SoundPlayer.Play("send");
            // The sound, the awaited MoneyEngine.ShowTime and the confirmation box all come before
            // the result is set and the screen closes.
            await MoneyEngine.ShowTime();
            await this.ShowLocalizedMessageBox("DDPS2_SentPostcard", DialogButtons.OK);

            Intent i = new Intent();
            i.PutExtra(DokiKeyNames.MessageNo, nextMsgNo);
            SetResult(Result.Ok, i);
            this.Finish();
        }

        public Task NavRightButtonClicked() {
            // The navigation bar's right button and the bound send button take the same send path.
            return SendButtonClicked();
        }

        public void XButtonClicked()
        {
            // Invisible keeps the thumbnail's layout space, so the rest of the layout does not
            // shift.
            photoView.Visibility = ViewStates.Invisible;
            XButton.Visibility = ViewStates.Invisible;

            // With the path cleared, the next send passes a null file to ReplyPost.
            fileToUpload = null;

            if (uploadBitmap != null)
            {
                UIHelper.RecycleDispose(uploadBitmap);
                uploadBitmap = null;
            }
        }

        private string RotateAndResize(string org) {
            if(org == null)
                return null;

            string result = ImageHelper.RotateAndResize(org);

            if (result != null)
            {
                var fileInfo = new FileInfo(result);
                // A resized file above 777777 bytes counts as a failure. For example, an
                // 800,000-byte result returns null, just as a null from ImageHelper does.
                if (fileInfo.Length <= 777777)
                {
                    return result;
                }
            }

            return null;
        }

        private async Task AfterPhotoTaken(string path) {
            // A new photo replaces the old path, and the old thumbnail bitmap is recycled before
            // the new one is decoded.
            fileToUpload = RotateAndResize(path);
            if(fileToUpload != null) {
                if(uploadBitmap != null) {
                    UIHelper.RecycleDispose(uploadBitmap);
                    uploadBitmap = null;

                }
                uploadBitmap = ImageHelper.DecodeBitmap(fileToUpload, 100, 100);
                if (uploadBitmap != null)
                {
                    photoView.Visibility = ViewStates.Visible;
                    XButton.Visibility = ViewStates.Visible;

                    photoView.SetImageBitmap(uploadBitmap);
                }
                else
                {
                    fileToUpload = null;
                }
            }
            // Any failure calls XButtonClicked, which also removes a photo that was attached
            // earlier, and then shows the error.
            if(fileToUpload == null) {
                XButtonClicked();
                await this.ShowLocalizedMessageBox(R.String.error_picture, DialogButtons.OK);
            }
        }

        private async void TakePhoto() {
            if(!photoLocker.TryEnter()) {
                return;
            }

            try {
                FileResult result = await MediaPicker.CapturePhotoAsync();
                // A null result means the user closed the picker without a photo, so nothing
                // changes.
                if(result != null) {
                    await AfterPhotoTaken(result.FullPath);
                }
            }
            catch(System.Exception) {
                await this.ShowLocalizedMessageBox(R.String.error_picture, DialogButtons.OK);
            }
            finally{
                // The lock is released in finally, so an error or cancellation does not block
                // later photo requests.
                photoLocker.Exit();
            }
        }

        private async void ChoosePhoto()
        {
            if (!photoLocker.TryEnter())
            {
                return;
            }

            try
            {
                FileResult result = await MediaPicker.PickPhotoAsync();
                if (result != null)
                {
                    await AfterPhotoTaken(result.FullPath);
                }
            }
            catch(System.Exception) {
                await this.ShowLocalizedMessageBox(R.String.error_picture, DialogButtons.OK);
            }
            finally
            {
                photoLocker.Exit();
            }
        }

        public void DDPS2_PhotoButton() {
            // Photos are allowed only when DokiMessageCache.IsFriendly returns true for this
            // message; otherwise the limit message is shown.
            if(!DokiMessageCache.IsFriendly(msgNo)) {
                this.ShowLocalizedMessageBox(R.String.DDPS2_PhotoLimit, DialogButtons.OK);
                return;
            }

            // Without a camera the action sheet is skipped and the gallery picker opens directly.
            if(PackageManager.HasSystemFeature("android.hardware.camera")) {
                this.ShowLocalizedActionSheet(null,
                    nameof(R.String.DDPS2_TakePhoto), new Action(TakePhoto),
                    nameof(R.String.DDPS2_ChoosePhoto), new Action(ChoosePhoto));
            }
            else {
                ChoosePhoto();
            }
        }

        public override void OnBackPressed() {
            // Trailing whitespace is trimmed, so text that is only whitespace is not saved and any
            // earlier draft stays as it was.
            string currentText = input.Text.TrimEnd();
            if(!string.IsNullOrEmpty(currentText)) {
                DokiOption.LastWriting = currentText;
            }
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            if (uploadBitmap != null)
            {
                UIHelper.RecycleDispose(uploadBitmap);
                uploadBitmap = null;
            }

            base.OnDestroy();
        }
    }
}
