// Stand-in for the Java runtime's base types, as Xamarin.Android shows them to C#.
using System;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object() { }

		public virtual void Dispose() { }

		public override string ToString() => base.ToString();

		// Xamarin converts strings to and from Java.Lang.Object implicitly (as a Java.Lang.String).
		public static implicit operator Object(string value) => value == null ? null : new String(value);

		public static explicit operator string(Object value) => value?.ToString();
	}

	public sealed class String : Object
	{
		readonly string value;

		public String(string value) { this.value = value; }

		public override string ToString() => value;

		public override bool Equals(object obj) => obj is String other && other.value == value;

		public override int GetHashCode() => value.GetHashCode();
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }

		public Throwable(string message) : base(message) { }
	}

	public class Error : Throwable { }

	public class OutOfMemoryError : Error { }

	public class Exception : Throwable
	{
		public Exception() { }

		public Exception(string message) : base(message) { }
	}
}
