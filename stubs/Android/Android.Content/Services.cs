// Stand-in for Android's system services, resources and URIs as the app reaches them.
using System;
using System.Collections.Generic;
using Phone;

namespace Android.Content
{
	static class Services
	{
		static readonly Dictionary<string, Java.Lang.Object> shared = new Dictionary<string, Java.Lang.Object>();

		public static Java.Lang.Object Get(string name, Context context)
		{
			if (name == Context.LayoutInflaterService) return new Android.Views.LayoutInflater(context);
			lock (shared)
			{
				if (!shared.TryGetValue(name, out var service))
				{
					shared[name] = service = name switch
					{
						Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
						Context.WindowService => new Android.Views.WindowManager(),
						Context.NotificationService => new Android.App.NotificationManager(),
						Context.ClipboardService => new ClipboardManager(),
						Context.VibratorService => new Android.OS.Vibrator(),
						_ => null,
					};
				}
				return service;
			}
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public string GetString(int id) => Device.StringResource(id);
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels = 1080;
		public int HeightPixels = 1920;
		public float Xdpi = 420;
		public float Ydpi = 420;
		public float Density = 2.625f;
	}

	public interface IAttributeSet
	{
		string GetAttributeValue(string ns, string name);
	}

	public static class Log
	{
		/// <summary>
		/// Both levels write the tag and message to standard error and return 0, where Android's
		/// Log returns the number of bytes written.
		/// </summary>
		public static int Debug(string tag, string message) { Console.Error.WriteLine(tag + ": " + message); return 0; }

		public static int Error(string tag, string message) => Debug(tag, message);
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text) { this.text = text; }

		public static Uri Parse(string text) => new Uri(text);

		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

		System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;

		public string Scheme => Parsed?.Scheme;

		public string Host => Parsed?.Host;

		public string Path => Parsed?.AbsolutePath;

		/// <summary>The file behind a file: URI or a content URI that this phone's FileProvider made.</summary>
		internal string LocalPath => text.StartsWith("file://") ? text.Substring(7) : AndroidX.Core.Content.FileProvider.PathOf(this);

		public override string ToString() => text;
	}
}
