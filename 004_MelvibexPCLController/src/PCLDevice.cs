/*
 * A static front over the IPCLDevice given to MakeReal, which must run before any other call.
 * IsPad is read once inside MakeReal. The version name, version number, model name and package
 * name are fetched on first use and kept in static fields; the remaining values are asked for on
 * every call.
 */
using System;

namespace Melvibex.PCLController
{
	public static class PCLDevice
	{
		static IPCLDevice real;

		static string versionName;
		static int versionNumber;

		static string modelName;
		static bool _isPad;

		static string packageName;

		public static void MakeReal(IPCLDevice concrete) {
			real = concrete;

			// cache immutable values
			_isPad = real.IsPad ();
		}

		public static int GetOSType()
		{
			return real.GetOSType ();
		}

		public static string GetClientVersionName()
		{
			// Caching tests for null, and for 0 in GetClientVersionNumber. If the platform returns
			// null or 0, it is asked again on each call.
			if (versionName == null) {
				versionName = real.GetClientVersionName ();
			}
			return versionName;
		}

		public static int GetClientVersionNumber()
		{
			if (versionNumber == 0) {
				versionNumber = real.GetClientVersionNumber ();
			}
			return versionNumber;
		}

		public static string GetModelName() {
			if (modelName == null) {
				modelName = real.GetModelName ();
			}
			return modelName;
		}

		public static string GetLanguage() {
			return real.GetLanguage ();
		}

		public static string GetDeviceLanguage() {
			return real.GetDeviceLanguage ();
		}

		public static string GetCountry() {
			return real.GetCountry ();
		}

		public static string GetLocale() {
			return real.GetLocale ();
		}

		/// <summary>
		/// Only "ko", "ja" and "zh" map to a nonzero code page, and "zh" is split by country.
		/// Language "zh" with country "TW" returns 950, with "CN" it returns 936, and "fr" returns
		/// 0.
		/// </summary>
		public static int GetCodePage() {
			var language = real.GetLanguage ();
			if (language == "ko") {
				return 949;
			} else if (language == "ja") {
				return 932;
			} else if (language == "zh") {
				if (real.GetCountry () == "CN") {
					return 936;
				} else {
					return 950;
				}
			}

			return 0; // use utf8 as default
		}

		public static bool IsPad() {
			return _isPad;
		}

		/// <summary>
		/// Makes a new random GUID on every call, written as 32 hex digits without hyphens. The
		/// value is never stored.
		/// </summary>
		public static string GetUUID() {
			return Guid.NewGuid().ToString("N");
		}

		public static string GetAndroidId() {
			return real.GetAndroidId ();
		}

		public static string GetOSVersion() {
			return real.GetOSVersion ();
		}

		public static string GetPackageName() {
			if (packageName == null) {
				packageName = real.GetPackageName ();
			}
			return packageName;
		}

		public static DeviceOrientations GetOrientation() {
			return real.GetOrientation ();
		}

		public static ulong GetFreeSpace() {
			return real.GetFreeSpace ();
		}

		public static void PreventSleepMode(bool turnOn) {
			real.PreventSleepMode (turnOn);
		}

		/// <summary>
		/// The size is cast to ulong, and free space must be strictly greater. Needing 100 bytes
		/// with exactly 100 free returns false; a size of -1 becomes ulong.MaxValue and also
		/// returns false.
		/// </summary>
		public static bool CheckFreespace(long size) {
			var needed = (ulong)size;
			var available = real.GetFreeSpace ();
			return available > needed;
		}
	}
}
