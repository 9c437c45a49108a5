/*
 * Forwards key-value storage to the IPCLSaver given to MakeReal, which must run before any other
 * call. There are separate plain, backup, keychain and cloud stores. SaveObject and LoadObject
 * keep objects as JSON in the plain store.
 */
namespace Melvibex.PCLController
{
	public static class PCLSaver
	{
		static IPCLSaver real;

		public static void MakeReal(IPCLSaver saver) {
			real = saver;
		}

		public static void SaveString (string key, string value) {
			real.SaveString (key, value);
		}

		public static string LoadString(string key) {
			return real.LoadString (key);
		}

		public static void SaveToBackup(string key, string value)
		{
			real.SaveToBackup (key, value);
		}

		public static string LoadFromBackup(string key)
		{
			return real.LoadFromBackup (key);
		}

		public static string LoadFromKeychain(string key)
		{
			return real.LoadFromKeychain (key);
		}

		public static void SaveToKeychain(string key, string value)
		{
			real.SaveToKeychain (key, value);
		}

		public static void SaveObject(string key, object obj)
		{
			real.SaveString (key, obj.ToJsonString());
		}

		/// <summary>
		/// defaultValue is returned only for missing or empty text. Text that fails to parse gives
		/// default(T) instead, so LoadObject("k", 5) on bad text returns 0.
		/// </summary>
		public static T LoadObject<T>(string key, T defaultValue = default(T))
		{
			var text = real.LoadString (key);
			if (string.IsNullOrEmpty (text)) {
				return defaultValue;
			}
			return text.ToJsonObject<T> ();
		}

		public static void SaveToCloud(string key, string value)
		{
			real.SaveToCloud (key, value);
		}

		public static string LoadFromCloud(string key)
		{
			return real.LoadFromCloud (key);
		}
	}
}
