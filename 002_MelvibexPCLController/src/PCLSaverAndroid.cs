/*
 * Persists string key-value pairs in Android shared preferences: the app's default preference file
 * for ordinary settings, and a separately named private file for values flagged to Android's
 * backup service.
 */
namespace Melvibex.PCLController
{
    using Android.App;
    using Android.App.Backup;
    using Android.Content;
    using AndroidX.Preference;
    using Android.OS;
    using Android.Provider;
    using Xamarin.Essentials;

    public class PCLSaverAndroid : IPCLSaver
    {
        public void SaveString(string key, string value)
        {
            ISharedPreferencesEditor preferences = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
            preferences.PutString(key, value);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a following LoadString already sees the value.
            preferences.Apply();
        }

        public string LoadString(string key)
        {
            ISharedPreferences preferences = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // A missing key comes back as string.Empty, so callers cannot tell it apart from a
            // stored empty value.
            return preferences.GetString(key, string.Empty);
        }

        public void SaveToBackup(string key, string value)
        {
            // This name must match the one in LoadFromBackup, because both methods use the same
            // private preference file.
            string preferenceName = "BackupPreferenceName";

            ISharedPreferencesEditor preferences = Application.Context.GetSharedPreferences(preferenceName, FileCreationMode.Private).Edit();
            preferences.PutString(key, value);
            preferences.Apply();

            BackupManager manager = new BackupManager(Application.Context);
            // DataChanged asks Android's backup service to schedule a backup of this app's data.
            manager.DataChanged();
        }

        public string LoadFromBackup(string key)
        {
            string preferenceName = "BackupPreferenceName";

            ISharedPreferences preferences = Application.Context.GetSharedPreferences(preferenceName, FileCreationMode.Private);
            return preferences.GetString(key, string.Empty);
        }

        public string LoadFromKeychain(string key)
        {
            return string.Empty;
        }

        public void SaveToKeychain(string key, string value)
        {
        }

        public void SaveToCloud(string key, string value)
        {
        }

        public string LoadFromCloud(string key)
        {
            return string.Empty;
        }
    }
}
