/*
 * Turns a received broadcast into a callback with the signal name and the JSON argument string
 * from SendSignal.
 */
namespace Melvibex.PCLController
{
    using System;
    using Android.Content;

    public class SimpleBroadcastReceiver : BroadcastReceiver
    {
        private Action<string, string> onSignal;

        public SimpleBroadcastReceiver(Action<string, string> onSignal)
        {
            this.onSignal = onSignal;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (this.onSignal != null)
            {
                // GetStringExtra returns null for a missing extra, so signals without arguments
                // pass null.
                this.onSignal(intent.GetStringExtra(PCLUtil.SignalValue), intent.GetStringExtra(PCLUtil.SignalArgs));
            }
        }
    }
}
