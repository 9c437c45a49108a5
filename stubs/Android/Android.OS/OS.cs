// Stand-in for Android.OS: bundles, build facts, handlers on the phone's UI loop, shared folders.
using System;
using System.Collections.Generic;
using Phone;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Bundle() { }

		public Bundle(Bundle other) { foreach (var pair in other.values) values[pair.Key] = pair.Value; }

		T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public bool ContainsKey(string key) => values.ContainsKey(key);

		public void PutString(string key, string value) => values[key] = value;

		public void PutLong(string key, long value) => values[key] = value;

		public void PutInt(string key, int value) => values[key] = value;

		public void PutBoolean(string key, bool value) => values[key] = value;

		public string GetString(string key) => Get<string>(key, null);

		public string GetString(string key, string defaultValue) => Get(key, defaultValue);

		public long GetLong(string key, long defaultValue = 0) => Get(key, defaultValue);

		public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);

		public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
	}

	public enum BuildVersionCodes { Froyo = 8, Gingerbread = 9, Honeycomb = 11, N = 24, O = 26, Q = 29, R = 30, S = 31, Tiramisu = 33 }

	public static class Build
	{
		public static string Fingerprint => Setting("PHONE_FINGERPRINT", "stand-in/phone/phone:13/TQ1A/1:user/release-keys");

		public static string Model => Setting("PHONE_MODEL", "Stand-in Phone");

		static string Setting(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) ?? fallback;

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => (BuildVersionCodes)int.Parse(Setting("PHONE_SDK", "33"));

			public static string Release => ((int)SdkInt - 20).ToString();
		}
	}

	public class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
	}

	public class Handler : Java.Lang.Object
	{
		public Handler() { }

		public Handler(Looper looper) { }

		public bool Post(Action action)
		{
			UiLoop.PostDelayed(action, 0, this);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			UiLoop.PostDelayed(action, delayMillis, this);
			return true;
		}

		/// <summary>
		/// The token is ignored and every callback this handler posted is removed, while Android
		/// removes only those posted with that token unless the token is null.
		/// </summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) => UiLoop.RemoveCallbacks(this);
	}

	public static class Environment
	{
		public static string DirectoryPictures => "Pictures";

		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Device.Dir(type));
	}
}
