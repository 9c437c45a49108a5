/*
 * Declares queries about the running device and app, such as OS, version, model, language,
 * orientation and free space, plus a sleep-prevention switch.
 */
namespace Melvibex.PCLController
{
	public enum DeviceOrientations
	{
		Undefined,
		Landscape,
		Portrait,
	}

	/// <summary>
	/// Values are pinned explicitly, so casts to and from int stay stable.
	/// </summary>
	public enum OSType
	{
		iOS = 0,
		Android = 1,
	}

	public interface IPCLDevice
	{
		int GetOSType();
		int GetClientVersionNumber();
		string GetClientVersionName();
		string GetModelName();
		string GetLanguage();
		string GetDeviceLanguage();
		string GetLocale();
		string GetCountry();
		string GetOSVersion();
		string GetPackageName();
		bool IsPad();
		string GetAndroidId();
		DeviceOrientations GetOrientation();
		ulong GetFreeSpace();
		void PreventSleepMode(bool turnOn);
	}
}
