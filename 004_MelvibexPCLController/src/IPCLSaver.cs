/*
 * Declares key-value string storage in four stores (plain, backup, keychain, cloud), each with
 * matching save and load calls.
 */
namespace Melvibex.PCLController
{
	public interface IPCLSaver
	{
		void SaveString(string key, string value);
		string LoadString(string key);
		void SaveToBackup(string key, string value);
		string LoadFromBackup(string key);
		string LoadFromKeychain(string key);
		void SaveToKeychain(string key, string value);
		void SaveToCloud(string key, string value);
		string LoadFromCloud(string key);
	}
}
