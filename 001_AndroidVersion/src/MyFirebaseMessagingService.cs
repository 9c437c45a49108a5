/*
 * Non-exported service that receives Firebase Cloud Messaging events. For each message it stores a
 * PushReceived flag of "true" in the default shared preferences. It also starts the PushReceived
 * signal without waiting and posts a notification that opens LoadingActivity. The sound and
 * vibrate options are string preferences that default to "true". Together they pick one of four
 * notification channels and decide whether vibrate defaults and the push_pop sound are set on the
 * builder. A new token sends the "SyncPush" signal. The _sp and _spe fields are overwritten by
 * each preference read or write rather than kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvibex;
using Melvibex.PCLController;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using AndroidX.Core.App;
using Android.Util;
using Android.OS;
using System.Threading.Tasks;
using Android.Runtime;
using AndroidX.Preference;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Text;
using Android.Text.Util;
using System.Net.Http;
using Android.Graphics;
using Android.Widget;
using PCLDoki;

namespace AndroidVersion
{
	[Service(Exported=false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class MyFirebaseMessagingService : FirebaseMessagingService
	{
		public override void OnMessageReceived (RemoteMessage message)
		{
			MarkPushReceived();
			// SendPushReceivedSignal is started without awaiting; the signal is sent about 100 ms
			// later on its own.
			PCLNetwork.SupressWarning(SendPushReceivedSignal());
			SendNotification(message.Data);
		}

		public override void OnNewToken(string p0) {
			PCLUtil.SendSignal("SyncPush");
		}

		// Any exception while saving the flag is swallowed, so the notification is still posted.
		void MarkPushReceived() {
			try {
				_sp = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
				_spe = _sp.Edit();
				_spe.PutString(DokiKeyNames.PushReceived, "true");
				_spe.Apply();

			}catch(Exception){
				
			}
		}

		ISharedPreferences _sp;
		ISharedPreferencesEditor _spe;

		// Any stored value containing "true" counts as on, a missing key counts as on, and a
		// failed read counts as off.
		bool SoundOn{ 
			get{ 
				try {
					_sp = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
					var soundOn = _sp.GetString(DokiKeyNames.OptionSound, "true");
					return soundOn.Contains("true");
				} catch (Exception) {
					return false;
				}
			}
		}

		bool VibOn{ 
			get{ 
				try{
					_sp = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
					var vibOn = _sp.GetString(DokiKeyNames.OptionVibrate, "true");
					return vibOn.Contains("true");
				}catch(Exception){
					return false;
				}
			}
		}

		// Both options on gives FCMDefaultChannel, sound only gives FCMSoundOnlyChannel, vibrate
		// only gives FCMVibOnlyChannel, and neither gives FCMMuteChannel.
		string CurrentChannel {
			get {
				var soundOn = this.SoundOn;
				var vibOn = this.VibOn;

				if (soundOn && vibOn)
					return DokiKeyNames.FCMDefaultChannel;
				else if (soundOn)
					return DokiKeyNames.FCMSoundOnlyChannel;
				else if (vibOn)
					return DokiKeyNames.FCMVibOnlyChannel;
				else
					return DokiKeyNames.FCMMuteChannel;
			}
		}



		internal static async Task SendPushReceivedSignal(){
			await Task.Delay(100);
			PCLUtil.SendSignal("PushReceived");
		}

		// From Android 12 (API level S) a PendingIntent must state its mutability, so Immutable is
		// added there. Request code 0 with UpdateCurrent makes every notification reuse one
		// PendingIntent.
		public PendingIntent getPendingIntent(Intent intent) {
			if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.S)
				return PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
			else
				return PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
		}

		void SendNotification(IDictionary<string, string> data)
		{
			var intent = new Intent(this, typeof(LoadingActivity));
			var pendingIntent = getPendingIntent(intent);

			var notificationBuilder = new NotificationCompat.Builder (this, CurrentChannel)
				.SetSmallIcon(Resource.Drawable.icon_small_dokiservice)
				.SetContentIntent(pendingIntent)
				.SetPriority(NotificationCompat.PriorityHigh);
			// The body is the fixed noti_word string resource.
			notificationBuilder.SetContentText(ApplicationContext.GetString(Resource.String.noti_word));

			if (VibOn)
				notificationBuilder.SetDefaults((int)NotificationDefaults.Vibrate);
			
			if (SoundOn)
				notificationBuilder.SetSound(Android.Net.Uri.Parse("android.resource://com.welrelio.dokidokipostbox/" + Resource.Raw.push_pop));

			var notificationManager = NotificationManagerCompat.From(this);
			// Using the fixed ID 0 means each new notification replaces the previous one instead
			// of stacking.
			notificationManager.Notify(0/* ID of notification */, notificationBuilder.Build());
		}
	}
}
