// Stand-ins for the outside SDKs the app calls: Firebase messaging (a token per data folder, pushes from the phone's
// `push` command), Google Play services (available), IronSource ads (a banner that loads, an interstitial that is
// ready and closes at once), AppCenter (nothing) and PhotoView (long clicks only).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Phone;

namespace Android.Gms.Tasks
{
	public interface IOnCompleteListener
	{
		void OnComplete(Task task);
	}

	public class Task : Java.Lang.Object
	{
		public bool IsSuccessful { get; internal set; }

		public Java.Lang.Object Result { get; internal set; }

		public Task AddOnCompleteListener(IOnCompleteListener listener)
		{
			UiLoop.Post(() => listener.OnComplete(this));
			return this;
		}
	}
}

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		/// <summary>
		/// Always reports success, with no check of the device. So IsUserResolvableError and
		/// GetErrorDialog are never needed.
		/// </summary>
		public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

		public bool IsUserResolvableError(int errorCode) => false;

		public Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => null;
	}
}

namespace Firebase.Messaging
{
	public class RemoteMessage : Java.Lang.Object
	{
		public RemoteMessage(IDictionary<string, string> data) { Data = data; }

		public IDictionary<string, string> Data { get; }
	}

	public class FirebaseMessaging : Java.Lang.Object
	{
		public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

		internal static string Token => Device.Kept("fcm_token", () => Device.RandomHex(32));

		internal static string NewToken()
		{
			System.IO.File.Delete(System.IO.Path.Combine(Device.Dir("device"), "fcm_token"));
			return Token;
		}

		/// <summary>
		/// The task is already successful and holds the token kept for the data folder. Its
		/// listeners still run later, posted to the loop.
		/// </summary>
		public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task { IsSuccessful = true, Result = Token };
	}

	public class FirebaseMessagingService : Service
	{
		public virtual void OnMessageReceived(RemoteMessage message) { }

		public virtual void OnNewToken(string token) { }
	}
}

namespace Com.Ironsource.Mediationsdk.Adunit.Adapter.Utility
{
	public class AdInfo : Java.Lang.Object { }
}

namespace Com.Ironsource.Mediationsdk.Logger
{
	public class IronSourceError : Java.Lang.Object { }
}

namespace Com.Ironsource.Mediationsdk.Sdk
{
	using Com.Ironsource.Mediationsdk.Adunit.Adapter.Utility;
	using Com.Ironsource.Mediationsdk.Logger;

	public interface ILevelPlayBannerListener
	{
		void OnAdLoaded(AdInfo adInfo);
		void OnAdLoadFailed(IronSourceError error);
		void OnAdClicked(AdInfo adInfo);
		void OnAdLeftApplication(AdInfo adInfo);
		void OnAdScreenPresented(AdInfo adInfo);
		void OnAdScreenDismissed(AdInfo adInfo);
	}

	public interface ILevelPlayInterstitialListener
	{
		void OnAdReady(AdInfo adInfo);
		void OnAdLoadFailed(IronSourceError error);
		void OnAdOpened(AdInfo adInfo);
		void OnAdShowSucceeded(AdInfo adInfo);
		void OnAdShowFailed(IronSourceError error, AdInfo adInfo);
		void OnAdClicked(AdInfo adInfo);
		void OnAdClosed(AdInfo adInfo);
	}
}

namespace Com.Ironsource.Mediationsdk
{
	using Com.Ironsource.Mediationsdk.Adunit.Adapter.Utility;
	using Com.Ironsource.Mediationsdk.Sdk;

	public class ISBannerSize : Java.Lang.Object
	{
		public static ISBannerSize Banner { get; } = new ISBannerSize();
	}

	public class IronSourceBannerLayout : FrameLayout
	{
		public IronSourceBannerLayout(Context context) : base(context) { }

		public ILevelPlayBannerListener LevelPlayBannerListener { get; set; }

		public Java.Lang.Object BannerListener { get; set; }
	}

	public static class IronSource
	{
		public enum AD_UNIT { Banner, Interstitial }

		static ILevelPlayInterstitialListener interstitial;

		/// <summary>
		/// The app key and ad unit are ignored. Nothing is set up, and later calls don't depend on
		/// it.
		/// </summary>
		public static void Init(Activity activity, string appKey, AD_UNIT unit) { }

		public static void ShouldTrackNetworkState(Context context, bool track) { }

		public static IronSourceBannerLayout CreateBanner(Activity activity, ISBannerSize size) => new IronSourceBannerLayout(activity);

		/// <summary>The banner loads after five seconds, as a real one takes its time.</summary>
		public static void LoadBanner(IronSourceBannerLayout banner) => UiLoop.PostDelayed(() =>
		{
			Device.Event("ad: banner loaded");
			banner.LevelPlayBannerListener?.OnAdLoaded(new AdInfo());
		}, 5000);

		/// <summary>
		/// Does nothing here, so a load already posted by LoadBanner still calls the banner's
		/// listener after this.
		/// </summary>
		public static void DestroyBanner(IronSourceBannerLayout banner) { }

		public static void SetLevelPlayInterstitialListener(ILevelPlayInterstitialListener listener) => interstitial = listener;

		public static void LoadInterstitial() => UiLoop.Post(() => interstitial?.OnAdReady(new AdInfo()));

		/// <summary>
		/// Open, show-succeeded and closed all run in one posted step, with nothing on screen. A
		/// real interstitial closes only when the user dismisses it.
		/// </summary>
		public static void ShowInterstitial() => UiLoop.Post(() =>
		{
			Device.Event("ad: interstitial shown");
			interstitial?.OnAdOpened(new AdInfo());
			interstitial?.OnAdShowSucceeded(new AdInfo());
			interstitial?.OnAdClosed(new AdInfo());
		});

		public static void OnPause(Activity activity) { }

		public static void OnResume(Activity activity) { }
	}
}

namespace Com.Ironsource.Mediationsdk.Utils
{
	public static class IronSourceUtils
	{
		public const string SDKVersion = "stand-in";
	}
}

namespace Com.Ironsource.Mediationsdk.Config
{
	public class ConfigFile : Java.Lang.Object
	{
		static readonly ConfigFile instance = new ConfigFile();

		public static ConfigFile GetConfigFile() => instance;

		public void SetPluginData(string plugin, string pluginVersion, string frameworkVersion) { }
	}
}

namespace Com.Ironsource.Adapters.Supersonicads
{
	public class SupersonicConfig : Java.Lang.Object
	{
		public static SupersonicConfig ConfigObj { get; } = new SupersonicConfig();

		public bool ClientSideCallbacks { get; set; }
	}
}

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		/// <summary>
		/// The secret and services are ignored, so no analytics or crash reports are sent, unlike
		/// the real AppCenter.Start.
		/// </summary>
		public static void Start(string appSecret, params Type[] services) { }
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
	public class Crashes { }
}

namespace ImageViews.Photo
{
	public class PhotoViewAttacher : Java.Lang.Object
	{
		readonly ImageView view;

		public PhotoViewAttacher(ImageView view) { this.view = view; }

		public void SetOnLongClickListener(View.IOnLongClickListener listener) => view.LongClick += (s, e) => e.Handled = listener.OnLongClick(view);
	}
}
