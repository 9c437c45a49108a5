// Stand-in for the phone itself: its data folder and settings, the app's resources and manifest, and the events
// (toasts, sounds, notifications, outside intents...) that the phone's console shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Phone
{
	public static class Device
	{
		public static string DataDir { get; private set; } = Path.Combine(Path.GetTempPath(), "phone");
		public static Assembly App { get; private set; }
		public static string PackageName { get; private set; } = "app";
		public static string VersionName { get; private set; } = "1.0";
		public static string VersionCode { get; private set; } = "1";
		public static readonly List<string> Events = new List<string>();
		public static bool Closed { get; internal set; }
		public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		public static void Event(string text)
		{
			lock (Events) Events.Add(text);
		}

		public static List<string> TakeEvents()
		{
			lock (Events)
			{
				var list = Events.ToList();
				Events.Clear();
				return list;
			}
		}

		public static void Crash(Exception e)
		{
			Event("crash: " + e);
			Console.Error.WriteLine(e);
		}

		/// <summary>Sets up the phone for an app: its data folder and the app's manifest.</summary>
		public static void Setup(Assembly app, string dataDir)
		{
			App = app;
			DataDir = Path.GetFullPath(dataDir);
			Android.Content.SharedPreferences.Forget();
			Directory.CreateDirectory(DataDir);
			using (var stream = app.GetManifestResourceStream("AndroidManifest.xml"))
			{
				if (stream != null)
				{
					var root = XDocument.Load(stream).Root;
					PackageName = (string)root.Attribute("package") ?? PackageName;
					VersionName = (string)root.Attribute(AndroidNs + "versionName") ?? VersionName;
					VersionCode = (string)root.Attribute(AndroidNs + "versionCode") ?? VersionCode;
				}
			}
			UiLoop.Start();
		}

		public static string Dir(string name)
		{
			var path = Path.Combine(DataDir, name);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>A value made once per data folder and kept there (android_id, push token...).</summary>
		public static string Kept(string name, Func<string> make)
		{
			var path = Path.Combine(Dir("device"), name);
			if (!File.Exists(path)) File.WriteAllText(path, make());
			return File.ReadAllText(path);
		}

		public static string RandomHex(int bytes) => Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

		// Resources: every loaded assembly's Resource class (as the Xamarin designer makes it) maps ids to names.
		static Dictionary<int, (Assembly asm, string kind, string name)> byId;

		static void LoadIds()
		{
			if (byId != null) return;
			byId = new Dictionary<int, (Assembly, string, string)>();
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var resource in types.Where(t => t.Name == "Resource" && !t.IsNested))
				{
					foreach (var kind in resource.GetNestedTypes())
					{
						foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						{
							byId[(int)field.GetValue(null)] = (asm, kind.Name, field.Name);
						}
					}
				}
			}
		}

		public static (Assembly asm, string kind, string name) Resource(int id)
		{
			LoadIds();
			if (byId.TryGetValue(id, out var found)) return found;
			lock (byId)
			{
				byId = null;
				LoadIds();
			}
			return byId.TryGetValue(id, out found) ? found : (null, null, null);
		}

		public static string ResourceName(int id) => Resource(id).name;

		public static int ResourceId(Assembly asm, string kind, string name)
		{
			LoadIds();
			foreach (var pair in byId)
			{
				if (pair.Value.asm == asm && pair.Value.kind == kind && pair.Value.name == name) return pair.Key;
			}
			throw new InvalidOperationException($"no resource {kind}.{name} in {asm.GetName().Name}");
		}

		/// <summary>A resource file (layout, values...) embedded in the assembly as Resources/DIR/NAME.EXT.</summary>
		public static Stream OpenResource(Assembly asm, string dir, string name)
		{
			var prefix = "Resources/" + dir + "/" + name + ".";
			var found = asm.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith(prefix, StringComparison.Ordinal));
			return found == null ? null : asm.GetManifestResourceStream(found);
		}

		public static string StringResource(int id)
		{
			var (asm, _, name) = Resource(id);
			using var stream = OpenResource(asm, "values", "strings");
			return XDocument.Load(stream).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value ?? name;
		}
	}
}
