// Stand-in for Xamarin.Essentials as the app calls it: the app's version from its manifest, the network, the camera
// and gallery (which wait for the phone's `pick` command) and vibration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Phone;

namespace Xamarin.Essentials
{
	public static class Platform
	{
		/// <summary>
		/// This does nothing, so no current activity is tracked for Essentials, unlike the real
		/// Init.
		/// </summary>
		public static void Init(Activity activity, Bundle bundle) { }

		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
	}

	public static class VersionTracking
	{
		public static string CurrentVersion => Device.VersionName;

		public static string CurrentBuild => Device.VersionCode;
	}

	public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

	public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

	public static class Connectivity
	{
		/// <summary>
		/// Always reports Internet over WiFi, whatever the machine's network is, where Essentials
		/// reports the actual connection.
		/// </summary>
		public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

		public static IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
	}

	public class FileResult
	{
		public FileResult(string fullPath) { FullPath = fullPath; }

		public string FullPath { get; }

		public string FileName => Path.GetFileName(FullPath);
	}

	public static class MediaPicker
	{
		static TaskCompletionSource<FileResult> pending;

		public static Task<FileResult> CapturePhotoAsync() => Wait("camera");

		public static Task<FileResult> PickPhotoAsync() => Wait("gallery");

		static Task<FileResult> Wait(string what)
		{
			Device.Event(what + " open: waiting for pick");
			pending = new TaskCompletionSource<FileResult>(TaskCreationOptions.RunContinuationsAsynchronously);
			return pending.Task;
		}

		/// <summary>The phone's `pick` command: hands the app a copy of the chosen file, or nothing when none is given.</summary>
		public static bool Pick(string path)
		{
			var waiting = pending;
			if (waiting == null) return false;
			pending = null;
			if (path == null)
			{
				waiting.TrySetResult(null);
				return true;
			}
			var copy = Path.Combine(Device.Dir("cache/picked"), Guid.NewGuid().ToString("N") + Path.GetExtension(path));
			File.Copy(path, copy);
			waiting.TrySetResult(new FileResult(copy));
			return true;
		}
	}

	public class FeatureNotSupportedException : Exception { }

	public static class Vibration
	{
		public static void Vibrate() => Device.Event("vibrate");
	}
}

namespace Android.OS
{
	public class Vibrator : Java.Lang.Object
	{
		public void Vibrate(long milliseconds) => Device.Event("vibrate");
	}
}

namespace Android.Media
{
	public enum AudioUsageKind { Media = 1, Game = 14 }

	public enum AudioContentType { Music = 2, Sonification = 4 }

	public class AudioAttributes : Java.Lang.Object
	{
		public class Builder
		{
			public Builder SetUsage(AudioUsageKind usage) => this;

			public Builder SetContentType(AudioContentType type) => this;

			public AudioAttributes Build() => new AudioAttributes();
		}
	}

	/// <summary>Sounds are not played: each play is an event that names the raw resource.</summary>
	public class SoundPool : Java.Lang.Object
	{
		readonly List<int> loaded = new List<int>();

		public int Load(Android.Content.Context context, int resId, int priority)
		{
			loaded.Add(resId);
			return loaded.Count;
		}

		public int Play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate)
		{
			if (soundId < 1 || soundId > loaded.Count) return 0;
			Device.Event("sound: " + Device.ResourceName(loaded[soundId - 1]));
			// Returns the sound ID as the stream ID, where Android returns a separate nonzero
			// stream ID. Volume, loop and rate are ignored.
			return soundId;
		}

		public class Builder
		{
			public Builder SetAudioAttributes(AudioAttributes attributes) => this;

			public Builder SetMaxStreams(int max) => this;

			public SoundPool Build() => new SoundPool();
		}
	}
}

namespace Android.Media
{
	public static class MediaScannerConnection
	{
		/// <summary>
		/// Only logs the paths. The callback is never called, where Android calls OnScanCompleted
		/// for each scanned file.
		/// </summary>
		public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, Java.Lang.Object callback) => Device.Event("media scanned: " + string.Join(", ", paths));
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			/// <summary>android_id: a random 16-hex id made once per data folder.</summary>
			public static string GetString(Android.Content.ContentResolver resolver, string name) => name == "android_id" ? Device.Kept("android_id", () => Device.RandomHex(8)) : null;
		}
	}

	public static class MediaStore
	{
		public static class IMediaColumns
		{
			public const string DisplayName = "_display_name";
			public const string MimeType = "mime_type";
			public const string RelativePath = "relative_path";
		}

		public static class Images
		{
			public static class Media
			{
				public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
			}
		}
	}
}

namespace Android.App.Backup
{
	/// <summary>There is no backup service on the stand-in phone.</summary>
	public class BackupManager : Java.Lang.Object
	{
		public BackupManager(Android.Content.Context context) { }

		public void DataChanged() { }
	}
}
