/*
 * Request and response bodies for server checks and for each login path: device, legacy, new user,
 * OpenID, and linking an OpenID to an account. DeviceLogin and LegacyLogin carry the same fields,
 * while NewUser and OpenIdLogin add an OSType number. AccessTokenResponse returns the token
 * together with a Banned flag, and CheckServerResponse reports server-down and version-limit flags
 * with notice texts.
 */
using System;
using System.Collections.Generic;

namespace PCLDoki {
	#region Check Server
	public class CheckServerRequest : DokiRequest {}
	public class LiveSignalRequest : DokiRequest {}

	public class CheckServerResponse {
		public Boolean ServerDown;
		public Boolean LimitVersion;
		public Dictionary<String, String> Notice;
	}
	#endregion

	#region Device Login
	public class DeviceLoginRequest : DokiRequest {
		public String DeviceToken;
		public String Locale;
		public Int32 Gender;
		public String ModelName;
	}

	public class AccessTokenResponse {
		public String AccessToken;
		public Boolean Banned;
	}
	#endregion

	#region Legacy Login
	public class LegacyLoginRequest : DokiRequest {
		public String DeviceToken;
		public String Locale;
		public Int32 Gender;
		public String ModelName;
	}
	#endregion

	#region New User
	public class NewUserRequest : DokiRequest {
		public String DeviceToken;
		public String Locale;
		public Int32 Gender;
		public Int32 OSType;
		public String ModelName;
	}
	#endregion

	#region OpenId Login
	public class OpenIdLoginRequest : DokiRequest {
		public String OpenIdType;
		public String OpenIdToken;
		public Int32 Gender;
		public Int32 OSType;
		public String ModelName;
		public String DeviceToken;
		public String Locale;
	}
	#endregion

	#region Register OpenId
	public class RegisterOpenIdRequest : DokiRequest {
		public String OpenIdType;
		public String OpenIdToken;
		public String Name;
	}
	#endregion
}
