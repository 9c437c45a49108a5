/*
 * Groups constants shared across the app: server base addresses, the storage keys used with
 * PCLSaver, and small integer request codes. Server and ImageServer each pick one entry from a
 * test/real pair. Because these are const, their values are copied into any code that uses them,
 * so changing one requires rebuilding that code.
 */
using System;

namespace PCLDoki {
	/// <summary>
	/// A test and a real address of each server; Captcha is built from Server, so switching
	/// Server moves it too.
	/// </summary>
	public class DokiAddress {
		public const String TestServer = "http://test.server.example:28372/";
		public const String RealServer = "http://ddps2.server.example:28372/";
		public const String TestImageServer = "http://devhost.example:10201/";
		public const String RealImageServer = "http://ddps2.image.server.example:10201/";
		public const String Server = RealServer;
		/// <summary>
		/// ImageServer is chosen separately and does not follow Server.
		/// </summary>
		public const String ImageServer = RealImageServer;
		public const String Captcha = Server + "captcha2.html";
	}

	/// <summary>
	/// Keys under which values are saved and read back. Changing a key's text makes values stored
	/// under the old text unreachable, so the text must stay fixed once data has been saved.
	/// </summary>
	public class DokiKeyNames {
		public const String AccessToken = "DokiKeyNames.AccessToken";
		public const String InboxList = "DokiKeyNames.InboxList";
		public const String MessageTable = "DokiKeyNames.MessageTable";
		public const String Captcha = "DokiKeyNames.Captcha";
		public const String HomeBoardList = "DokiKeyNames.HomeBoardList";
		public const String HomeBoardIndex = "DokiKeyNames.HomeBoardIndex";
		public const String PushReceived = "DokiKeyNames.PushReceived";
		public const String MessageNo = "DokiKeyNames.MessageNo";
		public const String PageIndex = "DokiKeyNames.PageIndex";
		public const String LastRefreshTime = "DokiKeyNames.LastRefreshTime";
		public const String SavedPushId = "DokiKeyNames.SavedPushId2";
		public const String SavedVersion = "DokiKeyNames.SavedVersion";
		public const String OptionSound = "DokiKeyNames.OptionSoundOn";
		public const String OptionVibrate = "DokiKeyNames.OptionVibrate";
		public const String OptionFilter = "DokiKeyNames.OptionFilter";
		public const String OptionGender = "DokiKeyNames.OptionGender";
		public const String OptionAccount = "DokiKeyNames.OptionAccount";
		public const String OptionLocale = "DokiKeyNames.OptionLocale";
		public const String OptionTargetGender = "DokiKeyNames.OptionTargetGender";
		public const String OptionPagebar = "DokiKeyNames.OptionPagebar";
		public const String OptionSwipe = "DokiKeyNames.OptionSwipe";
		public const String OptionTime = "DokiKeyNames.OptionTime";
		public const String OptionLanguage = "DokiKeyNames.OptionLanguage2";
		public const String PhotoFileName = "DokiKeyNames.PhotoFileName";
		public const String AdTimer = "DokiKeyNames.AdTimer2";
		public const String AdCounter = "DokiKeyNames.AdCounter2";
		public const String NormalStatus = "DokiKeyNames.NormalStatus";
		public const String ChannelId = "DokiKeyNames.ChannelId";
		public const String FCMDefaultChannel = "DokiKeyNames.FCMDefaultChannel";
		public const String FCMSoundOnlyChannel = "DokiKeyNames.FCMSoundOnlyChannel";
		public const String FCMVibOnlyChannel = "DokiKeyNames.FCMVibOnlyChannel";
		public const String FCMMuteChannel = "DokiKeyNames.FCMMuteChannel";
	}

	/// <summary>
	/// Each code has its own value from 1 to 9, so a new code needs an unused value to stay
	/// distinguishable.
	/// </summary>
	public class RequestCode {
		public const Int32 GCMHandler = 1;
		public const Int32 Captcha = 2;
		public const Int32 Option = 3;
		public const Int32 Reply = 4;
		public const Int32 ChoosePhoto = 5;
		public const Int32 Gender = 6;
		public const Int32 FacebookLogin = 7;
		public const Int32 TakePhoto = 8;
		public const Int32 Permission = 9;
	}
}
