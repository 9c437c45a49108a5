// Stand-in for Java.Interop, Java.IO and Android.Runtime as Xamarin.Android shows them to C#.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute() { }

		public ExportAttribute(string name) { Name = name; }

		public string Name { get; }
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }

		public File(File parent, string name) : this(System.IO.Path.Combine(parent.AbsolutePath, name)) { }

		public File(string parent, string name) : this(System.IO.Path.Combine(parent, name)) { }

		public string AbsolutePath { get; }

		/// <summary>
		/// This gives the absolute path, while java.io.File.getPath gives the path as it was given.
		/// </summary>
		public string Path => AbsolutePath;

		public string Name => System.IO.Path.GetFileName(AbsolutePath);

		public long FreeSpace => new System.IO.DriveInfo(AbsolutePath).AvailableFreeSpace;

		public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);

		public override string ToString() => AbsolutePath;
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	public static class Extensions
	{
		/// <summary>
		/// A wrong type gives null here, where Xamarin's JavaCast throws InvalidCastException.
		/// </summary>
		public static T JavaCast<T>(this Java.Lang.Object value) where T : class => value as T;
	}
}

namespace Android.Annotation
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class TargetApiAttribute : Attribute
	{
		public int Value { get; set; }
	}
}
