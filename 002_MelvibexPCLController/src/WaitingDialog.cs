/*
 * Shows a modal loading dialog from the WaitingDialog layout, with an optional message and an
 * optional tap-to-cancel callback. Back presses and outside touches cannot close it; a tap on the
 * layout runs the cancel action when one was given, and Dispose dismisses the dialog.
 */
namespace Melvibex.PCLController
{
    using System;
    using Android.App;
    using Android.OS;
    using Android.Widget;

    public class WaitingDialog : Dialog
    {
        private Action cancel;
        private string text;
        private LinearLayout layout;
        private bool disposed = false;

        public WaitingDialog(Activity activity, string text, Action cancel)
            : base(activity)
        {
            this.cancel = cancel;
            this.text = text;
            this.SetCanceledOnTouchOutside(false);
            this.SetCancelable(false);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Android requires a window feature to be requested before SetContentView, otherwise
            // it throws.
            this.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
            this.SetContentView(PCLControllerAndroid.Resource.Layout.WaitingDialog);
            Window.SetBackgroundDrawableResource(PCLControllerAndroid.Resource.Color.ttt);

            // Without a message, the text from the layout resource stays; once the message is
            // shown, the stored copy is cleared.
            if (!string.IsNullOrEmpty(this.text))
            {
                FindViewById<TextView>(PCLControllerAndroid.Resource.Id.loading_msg).Text = this.text;
                this.text = null;
            }

            if (this.cancel != null)
            {
                // The click handler is attached only when a cancel action exists, which is also
                // the only case in which Dispose has a handler to detach.
                this.layout = FindViewById<LinearLayout>(PCLControllerAndroid.Resource.Id.loading_layout);
                this.layout.Click += Layout_Click;
            }
        }

        private void Layout_Click(object sender, EventArgs e)
        {
            this.cancel?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls stop here, so Dismiss and the handler removal run at most
            // once.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.cancel = null;
                if (this.layout != null)
                {
                    this.layout.Click -= this.Layout_Click;
                    this.layout = null;
                }

                this.Dismiss();
            }

            this.disposed = true;
            base.Dispose(disposing);
        }
    }
}
