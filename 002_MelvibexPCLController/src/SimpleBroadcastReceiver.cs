namespace Melvibex.PCLController
{
    using System;
    using Android.Content;

    /// <summary>
    /// Handles signals sent by SendSignal, passing the name and the JSON args (null when there were
    /// none).
    /// </summary>
    public class SimpleBroadcastReceiver : BroadcastReceiver
    {
        private Action<string, string> todo;

        public SimpleBroadcastReceiver(Action<string, string> todo)
        {
            this.todo = todo;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (this.todo != null)
            {
                this.todo(intent.GetStringExtra(PCLUtil.SignalValue), intent.GetStringExtra(PCLUtil.SignalArgs));
            }
        }
    }
}
