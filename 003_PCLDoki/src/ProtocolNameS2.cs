/*
 * Internal string names for server operations. Most match a request class in this namespace with
 * the Request suffix dropped, such as GetPostcard for GetPostcardRequest. Each name ends in a
 * dotted suffix, and SyncPushId's suffix differs from the others, so every string has to match
 * what the server expects exactly, character for character.
 */
using System;

namespace PCLDoki {
	internal class ProtocolNameS2 {
		public const String CheckServer = "CheckServer.103";
		public const String DeviceLogin = "DeviceLogin.103";
		public const String LegacyLogin = "LegacyLogin.103";
		public const String OpenIdLogin = "OpenIdLogin.103";
		public const String NewUser = "NewUser.103";
		public const String RegisterOpenId = "RegisterOpenId.103";
		public const String SyncInbox = "SyncInbox.103";
		public const String RefreshInbox = "RefreshInbox.103";
		public const String InboxCount = "InboxCount.103";
		public const String GetPostcard = "GetPostcard.103";
		public const String NewPostcard = "NewPostcard.103";
		public const String ReplyPostcard = "ReplyPostcard.103";
		public const String DeletePostcard = "DeletePostcard.103";
		public const String ReportPostcard = "ReportPostcard.103";
		public const String ChangeLocale = "ChangeLocale.103";
		public const String ChangeGender = "ChangeGender.103";
		public const String ChangeWorld = "ChangeWorld.103";
		public const String ChangeLocal = "ChangeLocal.103";
		public const String ChangePushId = "ChangePushId.103";
		public const String SyncPushId = "SyncPushId.107";
		public const String DeleteUser = "DeleteUser.103";
		public const String GetHomeBoard = "GetHomeBoard.103";
		public const String HomeBoardList = "HomeBoardList.103";
		public const String Captcha = "Captcha.103";
		public const String GetLinkedAccount = "GetLinkedAccount.103";
		public const String GetPicture = "GetPicture.103";
		public const String ContactUs = "ContactUs.103";
		public const String SafetyNet = "SafetyNet.103";
	}
}
