// Stand-in for Android.Content: contexts, intents, broadcast receivers, shared preferences kept in the phone's data
// folder, the clipboard and package facts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.OS;
using Phone;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";
		public const string WindowService = "window";
		public const string NotificationService = "notification";
		public const string ClipboardService = "clipboard";
		public const string VibratorService = "vibrator";

		public virtual Context ApplicationContext => Android.App.Application.Context;

		public virtual string PackageName => Device.PackageName;

		public virtual Res.Resources Resources => Res.Resources.System;

		public virtual ContentResolver ContentResolver => ContentResolver.Instance;

		public virtual Java.IO.File FilesDir => new Java.IO.File(Device.Dir("files"));

		public virtual Java.IO.File CacheDir => new Java.IO.File(Device.Dir("cache"));

		public virtual Java.IO.File ExternalCacheDir => new Java.IO.File(Device.Dir("external/cache"));

		public virtual Java.Lang.Object GetSystemService(string name) => Services.Get(name, this);

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

		public string GetString(int resId) => Device.StringResource(resId);

		public virtual void StartActivity(Intent intent) => Android.App.ActivityManager.Start(intent, null, -1);

		public virtual void SendBroadcast(Intent intent) => AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
	}

	public class ContextWrapper : Context { }

	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, ClearTask = 0x00008000, GrantReadUriPermission = 1 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraStream = "android.intent.extra.STREAM";

		internal readonly Bundle extras = new Bundle();

		public Intent() { }

		public Intent(string action) { Action = action; }

		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		public Intent(Context context, Type type) { Component = type; }

		public Intent(Intent other)
		{
			Action = other.Action; Data = other.Data; Component = other.Component; Flags = other.Flags; Type = other.Type;
			foreach (var pair in other.extras.values) extras.values[pair.Key] = pair.Value;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string Type { get; set; }

		public Type Component { get; set; }

		public ActivityFlags Flags { get; set; }

		public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }

		public Intent SetType(string type) { Type = type; return this; }

		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

		public Intent PutExtra(string key, string value) { extras.values[key] = value; return this; }

		public Intent PutExtra(string key, long value) { extras.values[key] = value; return this; }

		public Intent PutExtra(string key, int value) { extras.values[key] = value; return this; }

		public Intent PutExtra(string key, bool value) { extras.values[key] = value; return this; }

		public Intent PutExtra(string key, Java.Lang.Object value) { extras.values[key] = value; return this; }

		public bool HasExtra(string key) => extras.ContainsKey(key);

		public string GetStringExtra(string key) => extras.GetString(key);

		public long GetLongExtra(string key, long defaultValue) => extras.GetLong(key, defaultValue);

		public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);

		public override string ToString()
		{
			var parts = new List<string> { Action ?? Component?.Name };
			if (Data != null) parts.Add(Data.ToString());
			if (Type != null) parts.Add(Type);
			foreach (var pair in extras.values)
			{
				parts.Add(pair.Key + "=" + (pair.Value is Intent inner ? "{" + inner + "}" : pair.Value));
			}
			return string.Join(" ", parts.Where(p => p != null));
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string>();

		public IntentFilter() { }

		public IntentFilter(string action) { actions.Add(action); }

		public bool HasAction(string action) => actions.Contains(action);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		bool GetBoolean(string key, bool defValue);
		bool Contains(string key);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	/// <summary>Preferences kept as one JSON file a name in the phone's data folder, so a restarted phone keeps them.</summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, JsonElement> values;

		SharedPreferences(string path)
		{
			this.path = path;
			values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
		}

		/// <summary>A phone set up anew (a restart) reads its preference files again.</summary>
		internal static void Forget()
		{
			lock (open) open.Clear();
		}

		public static SharedPreferences Open(string name)
		{
			lock (open)
			{
				if (!open.TryGetValue(name, out var prefs))
				{
					open[name] = prefs = new SharedPreferences(Path.Combine(Device.Dir("shared_prefs"), name + ".json"));
				}
				return prefs;
			}
		}

		T Get<T>(string key, T defValue, JsonValueKind kind, Func<JsonElement, T> read)
		{
			// A stored value of another JSON kind gives defValue here, where Android throws a
			// ClassCastException for a value of the wrong type. For booleans, both true and false
			// count as the right kind.
			lock (values) return values.TryGetValue(key, out var v) && (v.ValueKind == kind || (kind == JsonValueKind.True && v.ValueKind == JsonValueKind.False)) ? read(v) : defValue;
		}

		public string GetString(string key, string defValue) => Get(key, defValue, JsonValueKind.String, v => v.GetString());

		public int GetInt(string key, int defValue) => Get(key, defValue, JsonValueKind.Number, v => v.TryGetInt32(out var i) ? i : defValue);

		public long GetLong(string key, long defValue) => Get(key, defValue, JsonValueKind.Number, v => v.GetInt64());

		public bool GetBoolean(string key, bool defValue) => Get(key, defValue, JsonValueKind.True, v => v.GetBoolean());

		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }

		/// <summary>
		/// Edit returns the preferences themselves, so each Put, Remove or Clear is visible to
		/// readers at once, before Commit. Android's editor holds changes apart until commit or
		/// apply.
		/// </summary>
		public ISharedPreferencesEditor Edit() => this;

		ISharedPreferencesEditor Put(string key, object value)
		{
			lock (values) values[key] = JsonSerializer.SerializeToElement(value);
			return this;
		}

		public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);

		public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

		public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

		public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

		public ISharedPreferencesEditor Remove(string key)
		{
			lock (values) values.Remove(key);
			return this;
		}

		public ISharedPreferencesEditor Clear()
		{
			lock (values) values.Clear();
			return this;
		}

		public bool Commit()
		{
			lock (values) File.WriteAllText(path, JsonSerializer.Serialize(values));
			return true;
		}

		/// <summary>
		/// Apply writes the file at once and blocks, unlike Android, which writes to disk
		/// asynchronously.
		/// </summary>
		public void Apply() => Commit();
	}

	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();

		/// <summary>
		/// The table URI is ignored in this stub, and an empty file is made in the Pictures folder
		/// instead, whereas Android adds a row to the given table.
		/// </summary>
		public Android.Net.Uri Insert(Android.Net.Uri table, ContentValues values)
		{
			var name = values.Get("_display_name") ?? ("IMG_" + DateTime.Now.Ticks + ".jpg");
			var path = Path.Combine(Device.Dir("Pictures"), name);
			File.Create(path).Dispose();
			Device.Event("media stored: Pictures/" + name);
			return Android.Net.Uri.FromFile(new Java.IO.File(path));
		}

		public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.LocalPath);
	}

	public class ContentValues : Java.Lang.Object
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public void Put(string key, string value) => values[key] = value;

		internal string Get(string key) => values.TryGetValue(key, out var v) ? v : null;
	}

	public class ClipData : Java.Lang.Object
	{
		public string Text { get; private set; }

		public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text };
	}

	public class ClipboardManager : Java.Lang.Object
	{
		ClipData clip;

		public ClipData PrimaryClip
		{
			get => clip;
			set { clip = value; Device.Event("clipboard: " + value?.Text); }
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission { Granted = 0, Denied = -1 }

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// Every feature is reported present in this stub, unlike Android, which answers by the
		/// device's actual features.
		/// </summary>
		public bool HasSystemFeature(string name) => true;
	}

	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}
