/*
 * Static client-side logic for a messaging service. It wraps every server call made through two
 * lazily built clients, one for the API and one for images, and keeps the device token and access
 * token. It updates the local inbox, message cache and option stores from the replies. Most
 * UI-facing methods follow one pattern: validate input or ask for confirmation, call ShowWaiting
 * to get a cancellation token, send requests, then in a finally block call HideWaiting and show a
 * retry message unless the call succeeded or was cancelled. Inbox navigation refreshes the inbox
 * when a push was flagged or, for most callers, when 30 seconds have passed, then uses SyncThread
 * to cache the target thread before returning its number. Persistent flags such as PushReceived,
 * LastRefreshTime and NormalStatus live in PCLSaver and are shared by these methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;

using Melvibex.PCLController;

namespace PCLDoki
{
	public static class DokiController
	{
		/// <summary>
		/// Backing field for DokiClient; null until first access, then one instance is reused for
		/// every API request in this class.
		/// </summary>
		static HttpClient102 dokiClient;

		/// <summary>
		/// Creates the API client on first use with a fixed base address, header text and a timeout
		/// value of 120, and returns that same instance afterwards.
		/// </summary>
		static HttpClient102 DokiClient
		{
			get
			{
				if (dokiClient == null)
				{
					dokiClient = new HttpClient102("http://ddps2.api.example:28372/", "[2016-03-16]\r\n[Melvibex.Server]\r\n[DokiDokiPostbox]", 120);
				}

				return dokiClient;
			}
		}

		/// <summary>
		/// Backing field for ImageClient; same lazy pattern as dokiClient, but for image upload and
		/// download.
		/// </summary>
		static ImageClient102 imageClient;

		static ImageClient102 ImageClient
		{
			get
			{
				if (imageClient == null)
				{
					imageClient = new ImageClient102("http://ddps2.image.example:10201/", "[2016-01-21]\r\n[Melvibex.Server]\r\n[ImageServer]", 120);
				}

				return imageClient;
			}
		}

		/// <summary>
		/// Cached device token, assigned only by GetDeviceToken or SafeLoadDeviceToken and not
		/// reset anywhere in this class.
		/// </summary>
		static string deviceToken = null;

		/// <summary>
		/// Builds the identifier sent as DeviceToken in login, registration and contact requests.
		/// Non-iOS devices get an MD5 hash of a fixed prefix plus a device id. iOS devices get a
		/// UUID kept in the keychain, returned unhashed.
		/// </summary>
		static string CreateDeviceToken()
		{
			if (PCLDevice.GetOSType() != (int)OSType.iOS)
			{
				// Storage key for a fallback UUID, used when the platform id is not used as is.
				string key = "RandomMessageKeyStringUUID";
				string id = PCLDevice.GetAndroidId();
				// When the platform id equals this one fixed value, a stored UUID replaces it. A
				// new UUID is generated and saved only if none was stored, so later calls keep
				// producing the same token.
				if (id == "9774d56d682e549c")
				{
					id = PCLSaver.LoadString(key);
					if (string.IsNullOrEmpty(id))
					{
						id = PCLDevice.GetUUID();
						PCLSaver.SaveString(key, id);
					}
				}
				else if (id.Length < 16)
				{
					// Ids shorter than 16 characters also fall back to the stored UUID, and here a
					// stored value shorter than 10 characters is replaced too. Example: a
					// 12-character platform id with a stored 8-character value leads to a fresh
					// UUID being saved and hashed.
					id = PCLSaver.LoadString(key);
					if (string.IsNullOrEmpty(id) || id.Length < 10)
					{
						id = PCLDevice.GetUUID();
						PCLSaver.SaveString(key, id);
					}
				}
				// The server receives only the hash of prefix plus id, and the same input always
				// yields the same token.
				return PCLCrypto.MD5Hash("welrelio" + id);
			}

			// iOS
			string deviceIdKey = "RandomMessageKeyStringSavedDeviceID";
			// A keychain value wins and is returned as is.
			string deviceId = PCLSaver.LoadFromKeychain(deviceIdKey);
			if (!string.IsNullOrEmpty(deviceId))
			{
				return deviceId;
			}

			// A value found only in plain storage is copied into the keychain, so the next lookup
			// above succeeds.
			deviceId = PCLSaver.LoadString(deviceIdKey);
			if (!string.IsNullOrEmpty(deviceId))
			{
				PCLSaver.SaveToKeychain(deviceIdKey, deviceId);
				return deviceId;
			}

			// With no saved id anywhere, a new UUID becomes the token and is written to the
			// keychain only.
			deviceId = PCLDevice.GetUUID();
			PCLSaver.SaveToKeychain(deviceIdKey, deviceId);
			return deviceId;
		}

		/// <summary>
		/// Returns the cached token, creating it on the first call; every request that sends
		/// DeviceToken goes through here.
		/// </summary>
		static string GetDeviceToken()
		{
			if (deviceToken == null)
			{
				deviceToken = CreateDeviceToken();
			}

			return deviceToken;
		}

		/// <summary>
		/// Fills deviceToken straight from the keychain key used by the iOS branch of
		/// CreateDeviceToken, trying up to three reads and stopping at the first non-empty value.
		/// If all three reads are empty, the field stays null and GetDeviceToken builds the token
		/// later. The keychain value is taken unhashed on every OS.
		/// </summary>
		public static void SafeLoadDeviceToken()
		{
			if (deviceToken != null)
			{
				return;
			}

			for (int i = 0; i < 3; i++)
			{
				string deviceId = PCLSaver.LoadFromKeychain("RandomMessageKeyStringSavedDeviceID");
				if (!string.IsNullOrEmpty(deviceId))
				{
					deviceToken = deviceId;
					return;
				}
			}
		}

		/// <summary>
		/// Formats app name, version name and version number in parentheses, e.g. name "App",
		/// version "2.1" and number 35 give "App 2.1 (35)".
		/// </summary>
		public static string VersionString
		{
			get
			{
				return string.Format("{0} {1} ({2})",
					PCLLocal.GetString("app_name"),
					PCLDevice.GetClientVersionName(),
					PCLDevice.GetClientVersionNumber());
			}
		}

		/// <summary>
		/// Cached result of LocaleCode, computed once per process.
		/// </summary>
		static string localeCode;

		/// <summary>
		/// Maps the device country through LocaleTable, e.g. "KR" gives "ko_KR"; a country missing
		/// from the table gives "un_kn". The result is cached, so a later country change on the
		/// device is not picked up.
		/// </summary>
		public static string LocaleCode
		{
			get
			{
				if (localeCode == null)
				{
					// TryGetValue sets localeCode to null when the country is missing, and the
					// next check turns that into the fallback.
					LocaleTable.TryGetValue(PCLDevice.GetCountry(), out localeCode);
					if (localeCode == null)
					{
						localeCode = "un_kn";
					}
				}

				return localeCode;
			}
		}

		/// <summary>
		/// In-memory copy of the persisted access token, loaded lazily and kept in step with
		/// storage by the setter.
		/// </summary>
		static string accessToken = null;

		/// <summary>
		/// The getter loads the saved token when the field is null. The setter writes both field
		/// and storage, so the empty string DeleteUser assigns makes HasAccessToken false.
		/// </summary>
		public static string AccessToken
		{
			get
			{
				if (accessToken == null)
				{
					accessToken = PCLSaver.LoadString(DokiKeyNames.AccessToken);
				}

				return accessToken;
			}

			set
			{
				accessToken = value;
				PCLSaver.SaveString(DokiKeyNames.AccessToken, accessToken);
			}
		}

		public static bool HasAccessToken
		{
			get
			{
				return !string.IsNullOrEmpty(AccessToken);
			}
		}

		/// <summary>
		/// Opens the platform's store page so a newer version can be installed; CheckServer calls
		/// it when the server limits this version.
		/// </summary>
		public static void GoToUpdate(IPCLController controller)
		{
			if (PCLDevice.GetOSType() != (int)OSType.iOS)
			{
				controller.Browse("https://play.google.com/store/apps/details?id=com.welrelio.dokidokipostbox");
			}
			else// iOS
			{
				controller.Browse("https://itunes.apple.com/app/id427745386?mt=8");
			}
		}

		/// <summary>
		/// Picks a text from a language-keyed table: the current UI language first, then "en",
		/// otherwise null. Example: with language "fr" and keys "en" and "ko", the "en" text is
		/// returned. Callers substitute their own string when the result is null or empty.
		/// </summary>
		public static string GetLocalizedString(this Dictionary<string, string> table)
		{
			string language = PCLLocal.CurrentLanguage;
			if (table.ContainsKey(language))
			{
				return table[language];
			}

			if (table.ContainsKey("en"))
			{
				return table["en"];
			}

			return null;
		}

		/// <summary>
		/// Asks the server whether this client may continue, and returns true only when neither a
		/// version limit nor a server-down flag is set. Each failing branch shows a dialog before
		/// returning false, so callers only need to stop.
		/// </summary>
		public static async Task<bool> CheckServer(IPCLController controller)
		{
			CheckServerRequest request = new CheckServerRequest();

			CheckServerResponse response = await DokiClient.SSLRequest<CheckServerResponse>(ProtocolNameS2.CheckServer, request, CancellationToken.None);

			// A null response is treated as a connection failure.
			if (response == null)
			{
				await controller.ShowLocalizedMessageBox("error_connect", DialogButtons.OK);

				return false;
			}

			// For a version that is too old, the store page opens only if the user answers OK, but
			// the check fails either way.
			if (response.LimitVersion)
			{
				if (await controller.ShowLocalizedMessageBox("checkserver_version", DialogButtons.OK) == DialogResult.OK)
				{
					GoToUpdate(controller);
				}

				return false;
			}

			if (response.ServerDown)
			{
				// The server-down text prefers the localized notice from the response and falls
				// back to the built-in string when the notice is missing or has no matching
				// language.
				string msg = null;
				if (response.Notice != null)
				{
					msg = response.Notice.GetLocalizedString();
				}

				if (string.IsNullOrEmpty(msg))
				{
					msg = PCLLocal.GetString("checkserver_serverdown");
				}

				await controller.ShowMessageBox(msg, DialogButtons.OK);

				return false;
			}

			// In the normal case a notice, if any, is still shown once before returning true.
			string notice = null;
			if (response.Notice != null)
			{
				notice = response.Notice.GetLocalizedString();
			}

			if (!string.IsNullOrEmpty(notice))
			{
				await controller.ShowMessageBox(notice, DialogButtons.OK);
			}

			return true;
		}

		/// <summary>
		/// Asks for an access token for an account tied to this device token; TryNewUser treats a
		/// null AccessToken in the reply as no account yet.
		/// </summary>
		static async Task<AccessTokenResponse> DeviceLogin(string locale, int gender)
		{
			DeviceLoginRequest request = new DeviceLoginRequest()
			{
				DeviceToken = GetDeviceToken(),
				Locale = locale,
				Gender = gender,
				ModelName = PCLDevice.GetModelName()
			};

			return await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.DeviceLogin, request, CancellationToken.None);
		}

		/// <summary>
		/// Sends the same fields as DeviceLogin, but under the LegacyLogin protocol name.
		/// </summary>
		static async Task<AccessTokenResponse> LegacyLogin(string locale, int gender)
		{
			LegacyLoginRequest request = new LegacyLoginRequest()
			{
				DeviceToken = GetDeviceToken(),
				Locale = locale,
				Gender = gender,
				ModelName = PCLDevice.GetModelName()
			};

			return await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.LegacyLogin, request, CancellationToken.None);
		}

		/// <summary>
		/// Creates a new account for this device; unlike the login requests, it also sends the OS
		/// type.
		/// </summary>
		static async Task<AccessTokenResponse> NewUser(string locale, int gender)
		{
			int osType = PCLDevice.GetOSType();

			NewUserRequest request = new NewUserRequest()
			{
				DeviceToken = GetDeviceToken(),
				OSType = osType,
				Locale = locale,
				Gender = gender,
				ModelName = PCLDevice.GetModelName()
			};

			return await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.NewUser, request, CancellationToken.None);
		}

		/// <summary>
		/// Logs in with the device token, creates an account if the server returns no token, and
		/// stores the token returned. result records the outcome for the finally block: 1 for
		/// success, -1 for banned, 0 for any other failure.
		/// </summary>
		public static async Task<bool> TryNewUser(IPCLController controller, int gender, string locale)
		{
			int result = 0;
			controller.ShowWaiting(false);
			try
			{
				AccessTokenResponse response = await DeviceLogin(locale, gender);
				if (response == null)
				{
					return false;
				}

				// A null token means no account. An empty-string token skips account creation and
				// ends at the final return false with the generic retry message.
				if (response.AccessToken == null)
				{
					// New User

					response = await NewUser(locale, gender);
					if (response == null)
					{
						return false;
					}

					// Banned is checked only on the NewUser reply; result -1 switches the message
					// to the banned text.
					if (response.Banned)
					{
						result = -1;

						return false;
					}
				}

				// A non-empty token is persisted through the AccessToken setter, so later sessions
				// reuse it.
				if (!string.IsNullOrEmpty(response.AccessToken))
				{
					AccessToken = response.AccessToken;

					result = 1;

					return true;
				}

				return false;
			}
			finally
			{
				controller.HideWaiting();

				// Runs on every exit path, including early returns and exceptions, so the banned
				// or retry message appears whenever login did not succeed.
				if (result == 0)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
				else if (result == -1)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_Banned", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Time of the last inbox refresh, persisted. With nothing saved, the current time is
		/// returned, so TimeToRefresh stays false on that basis until RefreshInbox or SyncInbox
		/// saves a real time or a push is flagged.
		/// </summary>
		static DateTime LastRefreshTime
		{
			get
			{
				return PCLSaver.LoadObject<DateTime>(DokiKeyNames.LastRefreshTime, DateTime.Now);
			}

			set
			{
				PCLSaver.SaveObject(DokiKeyNames.LastRefreshTime, value);
			}
		}

		/// <summary>
		/// Persisted flag stored as the text "true" or "false"; the getter checks whether the text
		/// contains "true". RefreshInbox, SyncInbox and CheckNewMessage clear it.
		/// </summary>
		public static bool PushReceived
		{
			get
			{
				return PCLSaver.LoadString(DokiKeyNames.PushReceived).Contains("true");
			}

			set
			{
				PCLSaver.SaveString(DokiKeyNames.PushReceived, value ? "true" : "false");
			}
		}

		/// <summary>
		/// True when a push is flagged or more than 30 seconds have passed since LastRefreshTime.
		/// Example: a last refresh 45 seconds ago gives true; 20 seconds ago with no push gives
		/// false.
		/// </summary>
		public static bool TimeToRefresh
		{
			get
			{
				if (PushReceived)
				{
					return true;
				}

				TimeSpan span = DateTime.Now - LastRefreshTime;
				if (span.TotalSeconds > 30)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Compares the server's inbox count with the local inbox count and returns true when the
		/// server has more. When nothing is new, the push flag is cleared; a failed request leaves
		/// it unchanged.
		/// </summary>
		public static async Task<bool> CheckNewMessage()
		{
			InboxCountRequest request = new InboxCountRequest();

			InboxCountResponse response = await DokiClient.SSLRequest<InboxCountResponse>(ProtocolNameS2.InboxCount, request, CancellationToken.None);

			if (response != null)
			{
				if (response.Count > DokiInbox.Count)
				{
					return true;
				}

				PushReceived = false;
			}

			return false;
		}

		/// <summary>
		/// Fetches message numbers newer than the last one held locally and appends them to the
		/// inbox. The push flag and the refresh time are reset before the request, so even a failed
		/// request delays the next time-based refresh by 30 seconds. Returns the first new number,
		/// or 0 when nothing was added or the request failed.
		/// </summary>
		static async Task<long> RefreshInbox(CancellationToken token)
		{
			PushReceived = false;
			LastRefreshTime = DateTime.Now;
			RefreshInboxRequest request = new RefreshInboxRequest()
			{
				RefreshNo = DokiInbox.LastMessage
			};

			RefreshInboxResponse response = await DokiClient.SSLRequest<RefreshInboxResponse>(ProtocolNameS2.RefreshInbox, request, token);
			if (response != null)
			{
				if (response.MessageNoList.Count > 0)
				{
					DokiInbox.AddRange(response.MessageNoList);

					return response.MessageNoList[0];
				}
			}

			return 0;
		}

		/// <summary>
		/// Persisted outcome of the last SyncInbox, false when nothing is saved. ReplyPost,
		/// ReportPost, NewPostcard and CheckAccount refuse to proceed while it is false.
		/// </summary>
		public static bool NormalStatus
		{
			get
			{
				return PCLSaver.LoadObject<bool>(DokiKeyNames.NormalStatus, false);
			}

			set
			{
				PCLSaver.SaveObject(DokiKeyNames.NormalStatus, value);
			}
		}

		/// <summary>
		/// Rebuilds the local inbox from the server. The status flag is reset and the inbox emptied
		/// before the request, so a failed request leaves an empty inbox and NormalStatus false.
		/// Returns "" for a normal account, otherwise a localized message to show.
		/// </summary>
		public static async Task<string> SyncInbox()
		{
			NormalStatus = false;
			PushReceived = false;
			LastRefreshTime = DateTime.Now;

			DokiInbox.Clear();

			SyncInboxRequest request = new SyncInboxRequest();

			SyncInboxResponse response = await DokiClient.SSLRequest<SyncInboxResponse>(ProtocolNameS2.SyncInbox, request, CancellationToken.None);

			if (response == null)
			{
				return PCLLocal.GetString("DDPS2_SyncInbox_Failed");
			}

			if (response.MessageNoList.Count > 0)
			{
				DokiInbox.AddRange(response.MessageNoList);
			}

			// Banned accounts also get NormalStatus true, with their own message. Any other status
			// keeps it false and asks the user to reinstall.
			if (response.Status == AccountStatus.Normal)
			{
				NormalStatus = true;
				return "";
			}
			else if (response.Status == AccountStatus.Banned)
			{
				NormalStatus = true;
				return PCLLocal.GetString("DDPS2_Banned2");
			}

			return PCLLocal.GetString("DDPS2_Reinstall");
		}

		/// <summary>
		/// Fetches the thread at msgNo with a count of 2 and adds the messages to the cache;
		/// SyncThread uses it as a first, small fetch.
		/// </summary>
		static async Task<bool> PeekPostcard(long msgNo, CancellationToken canceller)
		{
			GetPostcardRequest request = new GetPostcardRequest()
			{
				MessageNo = msgNo,
				MessageCount = 2
			};

			GetPostcardResponse response = await DokiClient.SSLRequest<GetPostcardResponse>(ProtocolNameS2.GetPostcard, request, canceller);
			if (response == null)
			{
				return false;
			}

			await DokiMessageCache.AddRangeAsync(response.MessageList);

			return true;
		}

		/// <summary>
		/// Same request as PeekPostcard, but with a count of 10, used to load more of a thread.
		/// </summary>
		public static async Task<bool> GetPostcard(long msgNo, CancellationToken canceller)
		{
			GetPostcardRequest request = new GetPostcardRequest()
			{
				MessageNo = msgNo,
				MessageCount = 10
			};

			GetPostcardResponse response = await DokiClient.SSLRequest<GetPostcardResponse>(ProtocolNameS2.GetPostcard, request, canceller);
			if (response == null)
			{
				return false;
			}

			await DokiMessageCache.AddRangeAsync(response.MessageList);

			return true;
		}

		/// <summary>
		/// Refreshes the inbox if due, caches the thread of the first inbox message, and returns
		/// that message's number. If FirstMessage is 0, SyncThread accepts it, so 0 comes back
		/// without an error dialog. A failed sync also returns 0, but shows the retry message
		/// unless the wait was cancelled.
		/// </summary>
		public static async Task<long> SyncFirstThread(IPCLController controller)
		{
			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				if (TimeToRefresh)
				{
					// The returned number is ignored here; only the updated inbox matters before
					// FirstMessage is read.
					await RefreshInbox(token);
				}

				long msgNo = DokiInbox.FirstMessage;

				success = await SyncThread(msgNo, token);

				if (success)
				{
					return msgNo;
				}

				return 0;
			}
			finally
			{
				controller.HideWaiting();

				// Cancelling through the waiting indicator suppresses the retry message; any other
				// failure, including an exception, shows it.
				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Makes sure message msgNo is cached: a negative number fails, and 0 succeeds with nothing
		/// to do. An uncached message is fetched with a count of 2. Example: if the cache then
		/// reports 2 messages and HasMore is true, a second request with count 10 follows; a count
		/// of 1 stops after the first request.
		/// </summary>
		static async Task<bool> SyncThread(long msgNo, CancellationToken token)
		{
			if (msgNo < 0)
			{
				return false;
			}

			if (msgNo == 0)
			{
				return true;
			}

			DokiMessage cached = DokiMessageCache.GetMessage(msgNo);
			if (cached == null)
			{
				if (!await PeekPostcard(msgNo, token))
				{
					return false;
				}

				// PeekPostcard can succeed without returning this message, so the cache is checked
				// again.
				cached = DokiMessageCache.GetMessage(msgNo);
				if (cached == null)
				{
					return false;
				}
			}

			if (DokiMessageCache.GetMessageCount(msgNo) == 2)
			{
				if (DokiMessageCache.HasMore(msgNo))
				{
					// The result of this larger fetch is ignored; success depends only on the
					// message itself being cached.
					await GetPostcard(cached.messageNo, token);
				}
			}

			return true;
		}

		/// <summary>
		/// Sends a captcha response token and returns true only for result code 0. An empty token
		/// skips the request and goes straight to the failure message.
		/// </summary>
		public static async Task<bool> CheckCaptcha(IPCLController controller, string responseToken)
		{
			if (!string.IsNullOrEmpty(responseToken))
			{
				CancellationToken canceller = controller.ShowWaiting(false);

				// The version field is set to 2 here, while CheckSafetyNet leaves it unset.
				CaptchaRequest request = new CaptchaRequest()
				{
					ResponseToken = responseToken,
					CaptchaVersion = 2
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(
					ProtocolNameS2.Captcha,
					request, canceller);

				controller.HideWaiting();

				if (response != null && response.ResultCode == 0)
				{
					return true;
				}
			}

			await controller.ShowLocalizedMessageBox("DDPS2_Captcha_Failed", DialogButtons.OK);

			return false;
		}

		/// <summary>
		/// Sends a device check token and maps the reply to three values: 0 when no reply arrived,
		/// 1 for result code 0, and -1 for any other code. No dialog is shown; the caller decides
		/// what to do.
		/// </summary>
		public static async Task<int> CheckSafetyNet(string responseToken)
		{
			CaptchaRequest request = new CaptchaRequest()
			{
				ResponseToken = responseToken
			};

			SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(
				ProtocolNameS2.SafetyNet,
				request, CancellationToken.None);

			if (response == null)
			{
				return 0;
			}

			if (response.ResultCode == 0)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Hands the server's list to DokiHomeBoardCache.SaveLiveList, which returns the entries to
		/// fetch, and requests details only for those. An empty returned list means no second
		/// request.
		/// </summary>
		public static async Task SyncHomeBoard()
		{
			HomeBoardListRequest request = new HomeBoardListRequest();
			HomeBoardListResponse response = await DokiClient.SSLRequest<HomeBoardListResponse>(ProtocolNameS2.HomeBoardList, request, CancellationToken.None);
			if (response != null)
			{
				List<string> updatedList = DokiHomeBoardCache.SaveLiveList(response.List);
				if (updatedList.Count > 0)
				{
					GetHomeBoardRequest detailRequest = new GetHomeBoardRequest()
					{
						List = updatedList
					};
					GetHomeBoardResponse detailResponse = await DokiClient.SSLRequest<GetHomeBoardResponse>(ProtocolNameS2.GetHomeBoard, detailRequest, CancellationToken.None);
					if (detailResponse != null)
					{
						DokiHomeBoardCache.AddRange(detailResponse.List);
					}
				}
			}
		}

		/// <summary>
		/// Returns the number of the message after msgNo. The inbox is refreshed only when a push
		/// was flagged. If NextMessage gives back msgNo itself, the call counts as success and
		/// returns msgNo. If the next thread cannot be cached, msgNo is returned with the retry
		/// message.
		/// </summary>
		public static async Task<long> NextPost(IPCLController controller, long msgNo)
		{
			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				if (PushReceived)
				{
					await RefreshInbox(token);
				}

				long nextMsgNo = DokiInbox.NextMessage(msgNo);
				if (nextMsgNo == msgNo)
				{
					success = true;

					return msgNo;
				}
				else if (await SyncThread(nextMsgNo, token))
				{
					success = true;

					return nextMsgNo;
				}

				return msgNo;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Mirror of NextPost that uses PrevMessage.
		/// </summary>
		public static async Task<long> PrevPost(IPCLController controller, long msgNo)
		{
			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				if (PushReceived)
				{
					await RefreshInbox(token);
				}

				long prevMsgNo = DokiInbox.PrevMessage(msgNo);
				if (prevMsgNo == msgNo)
				{
					success = true;

					return msgNo;
				}
				else if (await SyncThread(prevMsgNo, token))
				{
					success = true;

					return prevMsgNo;
				}

				return msgNo;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Replies to msgNo with trimmed text and an optional image, and returns the number to show
		/// next. Validation failures show a message and return msgNo unchanged. A negative server
		/// code is returned as is; result code 0 removes msgNo from the inbox and returns the
		/// following message.
		/// </summary>
		public static async Task<long> ReplyPost(IPCLController controller, long msgNo, string text, string imagePath)
		{
			if (!NormalStatus)
			{
				await controller.ShowLocalizedMessageBox("DDPS2_NormalStatus", DialogButtons.OK);

				return msgNo;
			}

			if (text != null)
			{
				text = text.Trim();
			}

			// Text needs at least one character after trimming, so whitespace-only input is
			// rejected.
			if (text == null || text.Length < 1)
			{
				await controller.ShowLocalizedMessageBox("input_empty", DialogButtons.OK);

				return msgNo;
			}

			if (!CheckInternetConnected())
			{
				await controller.ShowLocalizedMessageBox("error_internet", DialogButtons.OK);

				return msgNo;
			}

			bool success = false;
			string uploadToken = null;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				// The image is uploaded first under msgNo plus ".jpg", e.g. "1234.jpg", and the
				// returned upload token goes into the reply. A failed upload stops the reply, and
				// because success stays false the retry message appears.
				if (imagePath != null)
				{
					uploadToken = await ImageClient.Upload("ddps2", msgNo + ".jpg", imagePath, token);
					if (uploadToken == null)
					{
						return msgNo;
					}
				}

				ReplyPostcardRequest request = new ReplyPostcardRequest()
				{
					MessageNo = msgNo,
					Text = text,
					UploadToken = uploadToken,
					ReservedNumber = 1
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.ReplyPostcard, request, token);

				if (response != null)
				{
					// A negative result code counts as success for the finally block, so no
					// generic error is shown, and the code itself is returned.
					if (response.ResultCode < 0)
					{
						success = true;

						return response.ResultCode;
					}

					if (response.ResultCode == 0)
					{
						success = true;

						// The saved draft is cleared only after the server accepted the reply.
						DokiOption.LastWriting = null;

						// Remove returns the number to show after msgNo. When it returns 0 and a
						// refresh is due, the first newly received number is used instead.
						long nextMsgNo = DokiInbox.Remove(msgNo);


						if (TimeToRefresh)
						{
							long refreshMsgNo = await RefreshInbox(token);

							if (nextMsgNo == 0)
							{
								nextMsgNo = refreshMsgNo;
							}
						}

						// The result is ignored; the reply already succeeded, so a failed cache
						// fill does not bring up the retry message.
						await SyncThread(nextMsgNo, token);

						return nextMsgNo;
					}
				}

				// Reached for null responses and positive result codes; success is false, so the
				// retry message appears.
				return msgNo;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Deletes msgNo after one confirmation, or two when more than one message is cached for
		/// it. Returns the next number to show, or -1 when the server call or the follow-up thread
		/// sync fails.
		/// </summary>
		public static async Task<long> DeletePost(IPCLController controller, long msgNo)
		{
			if (await controller.ShowLocalizedMessageBox("DDPS2_Delete_Confirm", DialogButtons.YesNo) != DialogResult.Yes)
			{
				return msgNo;
			}

			if (DokiMessageCache.GetMessageCount(msgNo) > 1)
			{
				if (await controller.ShowLocalizedMessageBox("DDPS2_Delete_ReConfirm", DialogButtons.YesNo) != DialogResult.Yes)
				{
					return msgNo;
				}
			}

			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				DeletePostcardRequest request = new DeletePostcardRequest()
				{
					MessageNo = msgNo
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.DeletePostcard, request, token);

				if (response != null)
				{
					if (response.ResultCode == 0)
					{
						long nextMsgNo = DokiInbox.Remove(msgNo);

						if (TimeToRefresh)
						{
							long refreshMsgNo = await RefreshInbox(token);

							if (nextMsgNo == 0)
							{
								nextMsgNo = refreshMsgNo;
							}
						}

						// Unlike ReplyPost, the sync result decides success here: a delete the
						// server accepted still returns -1 with the retry message if the next
						// thread cannot be cached.
						if (await SyncThread(nextMsgNo, token))
						{
							success = true;

							return nextMsgNo;
						}
					}
				}

				return -1;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Reports msgNo and its writer, with the same confirmation steps as DeletePost.
		/// NormalStatus is checked only after the confirmations. Success returns the next number to
		/// show; every failure returns msgNo.
		/// </summary>
		public static async Task<long> ReportPost(IPCLController controller, long msgNo, int writerNo)
		{
			if (await controller.ShowLocalizedMessageBox("DDPS2_Report_Confirm", DialogButtons.YesNo) != DialogResult.Yes)
			{
				return msgNo;
			}

			if (DokiMessageCache.GetMessageCount(msgNo) > 1)
			{
				if (await controller.ShowLocalizedMessageBox("DDPS2_Report_ReConfirm", DialogButtons.YesNo) != DialogResult.Yes)
				{
					return msgNo;
				}
			}

			if (!NormalStatus)
			{
				await controller.ShowLocalizedMessageBox("DDPS2_NormalStatus", DialogButtons.OK);

				return msgNo;
			}

			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				ReportPostcardRequest request = new ReportPostcardRequest()
				{
					MessageNo = msgNo,
					WriterNo = writerNo
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.ReportPostcard, request, token);

				if (response != null)
				{
					if (response.ResultCode == 0)
					{
						long nextMsgNo = DokiInbox.Remove(msgNo);

						if (TimeToRefresh)
						{
							long refreshMsgNo = await RefreshInbox(token);

							if (nextMsgNo == 0)
							{
								nextMsgNo = refreshMsgNo;
							}
						}

						if (await SyncThread(nextMsgNo, token))
						{
							success = true;

							return nextMsgNo;
						}
					}
				}

				return msgNo;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Changes the gender on the server and copies it to DokiOption only after result code 0.
		/// An unchanged value returns true without a request. Failures return false without a
		/// dialog.
		/// </summary>
		public static async Task<bool> ChangeGender(IPCLController controller, int gender)
		{
			if (DokiOption.Gender == gender)
			{
				return true;
			}

			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				ChangeGenderRequest request = new ChangeGenderRequest()
				{
					Gender = gender
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.ChangeGender, request, token);

				if (response != null)
				{
					if (response.ResultCode == 0)
					{
						DokiOption.Gender = gender;

						return true;
					}
				}

				return false;
			}
			finally
			{
				controller.HideWaiting();
			}
		}

		/// <summary>
		/// Same flow as ChangeGender, applied to the locale.
		/// </summary>
		public static async Task<bool> ChangeCountry(IPCLController controller, string locale)
		{
			if (locale == DokiOption.Locale)
			{
				return true;
			}

			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				ChangeLocaleRequest request = new ChangeLocaleRequest()
				{
					Locale = locale
				};

				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.ChangeLocale, request, token);

				if (response != null)
				{
					if (response.ResultCode == 0)
					{
						DokiOption.Locale = locale;

						return true;
					}
				}

				return false;
			}
			finally
			{
				controller.HideWaiting();
			}
		}

		/// <summary>
		/// Decides whether the user may go on to link an account. When DokiOption.AccountChecked is
		/// false, the linked account name is fetched; a blank name is stored as "[ny]", so a value
		/// is written either way. If an account is linked, the user must answer Yes to continue.
		/// </summary>
		public static async Task<bool> CheckAccount(IPCLController controller)
		{
			if (!NormalStatus)
			{
				await controller.ShowLocalizedMessageBox("DDPS2_NormalStatus", DialogButtons.OK);

				return false;
			}

			if (!DokiOption.AccountChecked)
			{
				CancellationToken token = controller.ShowWaiting(false);
				GetLinkedAccountRequest request = new GetLinkedAccountRequest();
				GetLinkedAccountResponse response = await DokiClient.SSLRequest<GetLinkedAccountResponse>(ProtocolNameS2.GetLinkedAccount, request, token);

				controller.HideWaiting();

				// A failed lookup returns false without a message; the waiting indicator was
				// already hidden above.
				if (response == null)
				{
					return false;
				}

				if (!string.IsNullOrWhiteSpace(response.Name))
				{
					DokiOption.LinkedAccount = response.Name;
				}
				else
				{
					DokiOption.LinkedAccount = "[ny]";
				}
			}

			if (DokiOption.HasLinkedAccount)
			{
				if (await controller.ShowLocalizedMessageBox("DDPS2_Option_AccountConfirm", DialogButtons.YesNo) != DialogResult.Yes)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Links a Facebook account: the token is parsed from the login result URL, the name is
		/// fetched with it, and both are registered with the server. The name is saved as the
		/// linked account only after result code 0. Every failure returns false without a dialog.
		/// </summary>
		public static async Task<bool> RegisterFacebook(IPCLController controller, string url)
		{
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				string facebookToken = FacebookLogin.ParseAccessToken(url);
				if (string.IsNullOrEmpty(facebookToken))
				{
					return false;
				}

				string name = await FacebookLogin.GetName(facebookToken, token);
				if (string.IsNullOrEmpty(name))
				{
					return false;
				}

				RegisterOpenIdRequest request = new RegisterOpenIdRequest()
				{
					OpenIdType = "Facebook",
					OpenIdToken = facebookToken,
					Name = name
				};
				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.RegisterOpenId, request, token);

				if (response != null && response.ResultCode == 0)
				{
					DokiOption.LinkedAccount = name;

					return true;
				}

				return false;
			}
			finally
			{
				controller.HideWaiting();
			}
		}

		/// <summary>
		/// Same as RegisterFacebook, except that the token comes from exchanging an authorization
		/// code through GoogleLogin.
		/// </summary>
		public static async Task<bool> RegisterGoogle(IPCLController controller, string code)
		{
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				string googleToken = await GoogleLogin.GetAccessToken(code);
				if (string.IsNullOrEmpty(googleToken))
				{
					return false;
				}

				string name = await GoogleLogin.GetName(googleToken);
				if (string.IsNullOrEmpty(name))
				{
					return false;
				}

				RegisterOpenIdRequest request = new RegisterOpenIdRequest()
				{
					OpenIdType = "Google",
					OpenIdToken = googleToken,
					Name = name
				};
				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.RegisterOpenId, request, token);

				if (response != null && response.ResultCode == 0)
				{
					DokiOption.LinkedAccount = name;

					return true;
				}

				return false;
			}
			finally
			{
				controller.HideWaiting();
			}
		}

		/// <summary>
		/// Logs in with a Google account and replaces the stored access token with the one
		/// returned, also saving the account name. result feeds the finally block as in TryNewUser:
		/// 1 for success, -1 for banned, 0 for other failures, including a failed code exchange.
		/// </summary>
		public static async Task<bool> LoginToGoogle(IPCLController controller, string code)
		{
			int result = 0;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				string googleToken = await GoogleLogin.GetAccessToken(code);
				if (string.IsNullOrEmpty(googleToken))
				{
					return false;
				}

				string name = await GoogleLogin.GetName(googleToken);
				if (string.IsNullOrEmpty(name))
				{
					return false;
				}

				OpenIdLoginRequest request = new OpenIdLoginRequest()
				{
					OpenIdType = "Google",
					OpenIdToken = googleToken,
					OSType = PCLDevice.GetOSType(),
					ModelName = PCLDevice.GetModelName(),
					DeviceToken = GetDeviceToken(),
					Locale = DokiOption.Locale,
					Gender = DokiOption.Gender
				};

				AccessTokenResponse response = await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.OpenIdLogin, request, token);
				if (response == null)
				{
					return false;
				}

				string access = response.AccessToken;
				if (!string.IsNullOrWhiteSpace(access))
				{
					AccessToken = access;
					DokiOption.LinkedAccount = name;

					result = 1;
					return true;
				}
				else
				{
					// Banned matters only when no token was returned; a reply that has both a
					// token and Banned set still logs in.
					if (response.Banned)
					{
						result = -1;
					}

					return false;
				}
			}
			finally
			{
				controller.HideWaiting();

				if (result == 0)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_Login_Failed", DialogButtons.OK);
				}
				else if (result == -1)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_Banned", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Same as LoginToGoogle, but with a Facebook token parsed from the login result URL.
		/// </summary>
		public static async Task<bool> LoginToFacebook(IPCLController controller, string url)
		{
			int result = 0;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				string facebookToken = FacebookLogin.ParseAccessToken(url);
				if (string.IsNullOrEmpty(facebookToken))
				{
					return false;
				}

				string name = await FacebookLogin.GetName(facebookToken, token);
				if (string.IsNullOrEmpty(name))
				{
					return false;
				}

				OpenIdLoginRequest request = new OpenIdLoginRequest()
				{
					OpenIdType = "Facebook",
					OpenIdToken = facebookToken,
					OSType = PCLDevice.GetOSType(),
					ModelName = PCLDevice.GetModelName(),
					DeviceToken = GetDeviceToken(),
					Locale = DokiOption.Locale,
					Gender = DokiOption.Gender
				};

				AccessTokenResponse response = await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.OpenIdLogin, request, token);
				if (response == null)
				{
					return false;
				}

				string access = response.AccessToken;
				if (!string.IsNullOrWhiteSpace(access))
				{
					AccessToken = access;
					DokiOption.LinkedAccount = name;

					result = 1;
					return true;
				}
				else
				{
					if (response.Banned)
					{
						result = -1;
					}

					return false;
				}
			}
			finally
			{
				controller.HideWaiting();

				if (result == 0)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_Login_Failed", DialogButtons.OK);
				}
				else if (result == -1)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_Banned", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Posts a new message and returns 1 on success, a negative server code as is, or 0
		/// otherwise. Text must have at least 5 characters after trimming. Example: "  hi there "
		/// trims to 8 characters and is accepted, while "  hey " trims to "hey" and is rejected.
		/// </summary>
		public static async Task<long> NewPostcard(IPCLController controller, string text, bool domestic)
		{
			if (!NormalStatus)
			{
				await controller.ShowLocalizedMessageBox("DDPS2_NormalStatus", DialogButtons.OK);

				return 0;
			}

			if (text != null)
			{
				text = text.Trim();
			}

			if (text == null || text.Length < 5)
			{
				await controller.ShowLocalizedMessageBox("input_short", DialogButtons.OK);

				return 0;
			}

			bool success = false;
			CancellationToken token = controller.ShowWaiting(false);
			try
			{
				NewPostcardRequest request = new NewPostcardRequest()
				{
					Text = text,
					ModelName = PCLDevice.GetModelName(),
					Locale = DokiOption.Locale,
					Domestic = domestic,
					TargetGender = DokiOption.TargetGender,
					WriterGender = DokiOption.Gender
				};
				SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.NewPostcard, request, token);

				if (response != null)
				{
					// Any reply counts as success for the finally block, so a positive result code
					// returns 0 without the retry message; only a missing reply shows it.
					success = true;

					if (response.ResultCode < 0)
					{
						return response.ResultCode;
					}

					if (response.ResultCode == 0)
					{
						DokiOption.LastWriting = null;

						return 1;
					}
				}

				return 0;
			}
			finally
			{
				controller.HideWaiting();

				if (!success && !token.IsCancellationRequested)
				{
					await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);
				}
			}
		}

		/// <summary>
		/// Push id last confirmed by the server. SyncPushId compares against it to skip repeat
		/// uploads, and DeleteUser clears it.
		/// </summary>
		public static string SavedPushId
		{
			get
			{
				return PCLSaver.LoadString(DokiKeyNames.SavedPushId);
			}
			set
			{
				PCLSaver.SaveString(DokiKeyNames.SavedPushId, value);
			}
		}

		/// <summary>
		/// Client version whose intro or update dialog was last acknowledged. Empty means none yet;
		/// NewVersionCheck writes "legacy" when it finds the old option key.
		/// </summary>
		public static string SavedVersion
		{
			get
			{
				return PCLSaver.LoadString(DokiKeyNames.SavedVersion);
			}

			set
			{
				PCLSaver.SaveString(DokiKeyNames.SavedVersion, value);
			}
		}

		/// <summary>
		/// Sends the current push id only when it differs from the saved one. The echoed id is
		/// accepted when the local id ends with it, e.g. local "abc123" and echoed "123". Only then
		/// is the id saved, so a failed sync is retried on the next call.
		/// </summary>
		public static async Task SyncPushId(IPCLController controller)
		{
			string newPushId = await controller.LoadPushId();
			if (!string.IsNullOrEmpty(newPushId))
			{
				if (newPushId != DokiController.SavedPushId)
				{
					SyncPushIdRequest request = new SyncPushIdRequest()
					{
						PushId = newPushId
					};
					SyncPushIdResponse response = await DokiClient.SSLRequest<SyncPushIdResponse>(ProtocolNameS2.SyncPushId, request, CancellationToken.None);
					if (response != null && response.PushId != null)
					{
						if (newPushId.EndsWith(response.PushId))
						{
							DokiController.SavedPushId = newPushId;
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows an intro or update dialog when the saved version differs from the running one. A
		/// non-empty legacy key sets the saved version to "legacy" and is then blanked, so this
		/// happens once and the update dialog, not the intro, follows. The current version is saved
		/// only on OK; otherwise the dialog appears again next time.
		/// </summary>
		public static async Task NewVersionCheck(IPCLController controller)
		{
			const string CheckedLegacy = "RandomMessageOptionStringLocale";
			if (!string.IsNullOrEmpty(PCLSaver.LoadString(CheckedLegacy)))
			{
				SavedVersion = "legacy";
				PCLSaver.SaveString(CheckedLegacy, string.Empty);
			}

			if (SavedVersion != PCLDevice.GetClientVersionName())
			{
				DialogResult response = DialogResult.None;
				if (string.IsNullOrEmpty(SavedVersion))
				{
					response = await controller.ShowLocalizedMessageBox("DDPS2_VersionIntro", DialogButtons.OK);
				}
				else
				{
					response = await controller.ShowLocalizedMessageBox("DDPS2_VersionUpdate", DialogButtons.OK);
				}

				if (response == DialogResult.OK)
				{
					SavedVersion = PCLDevice.GetClientVersionName();
				}
			}
		}

		/// <summary>
		/// Downloads the picture of messageNo in three steps: the server returns a download key in
		/// AccessToken, the image server returns the bytes, and the file is written along with a
		/// thumbnail at the same path plus ".thm", bounded to 500 by 500. Returns false when any
		/// step yields nothing.
		/// </summary>
		public static async Task<bool> GetPicture(long messageNo)
		{
			GetPictureRequest request = new GetPictureRequest()
			{
				MessageNo = messageNo
			};

			AccessTokenResponse response = await DokiClient.SSLRequest<AccessTokenResponse>(ProtocolNameS2.GetPicture, request, CancellationToken.None);
			if (response != null)
			{
				if (!string.IsNullOrEmpty(response.AccessToken))
				{
					byte[] picture = await ImageClient.Download(response.AccessToken, CancellationToken.None);
					if (picture != null)
					{
						string path = DokiPath.PicturePath(messageNo);
						await PCLFile.WriteAllBytesAsync(path, picture);
						await PCLImage.MakeThumbnailAsync(path, path + ".thm", 500, 500);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Loads more of the thread when its root message has a nonzero replyOf. After a failed
		/// fetch, replyOf on the returned message is set to 0, so later calls that see the same
		/// object skip the request.
		/// </summary>
		public static async Task<bool> LoadMore(long messageNo)
		{
			DokiMessage msg = DokiMessageCache.GetRootMessage(messageNo);
			if (msg.replyOf != 0)
			{
				if (await GetPostcard(msg.messageNo, CancellationToken.None))
				{
					return true;
				}

				msg.replyOf = 0;
			}

			return false;
		}

		/// <summary>
		/// Sends feedback along with device and app details. Only trailing whitespace is trimmed,
		/// so leading spaces count toward the 5-character minimum; e.g. "   ok" passes with length
		/// 5.
		/// </summary>
		public static async Task<bool> ContactUs(IPCLController controller, string text)
		{
			if (text != null)
			{
				text = text.TrimEnd();
			}

			if (text == null || text.Length < 5)
			{
				await controller.ShowLocalizedMessageBox("input_short", DialogButtons.OK);

				return false;
			}

			CancellationToken token = controller.ShowWaiting(false);
			ContactUsRequest request = new ContactUsRequest()
			{
				DeviceToken = GetDeviceToken(),
				Text = text,
				PushId = SavedPushId,
				ModelName = PCLDevice.GetModelName(),
				SystemVersion = PCLDevice.GetOSVersion(),
				Language = PCLDevice.GetLanguage(),
				Locale = DokiOption.Locale,
				AppVersion = PCLDevice.GetClientVersionName(),
				MessageCount = DokiMessageCache.GetTotalMessageCount(),
				Gender = DokiOption.Gender
			};

			SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.ContactUs, request, token);
			controller.HideWaiting();

			// A missing reply or any result code other than 0 shows the retry message.
			if (response != null)
			{
				if (response.ResultCode == 0)
				{
					return true;
				}
			}

			await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry", DialogButtons.OK);

			return false;
		}

		/// <summary>
		/// Deletes the account after two Yes answers. On result code 0, the saved push id, linked
		/// account and access token are all set to empty strings, so HasAccessToken becomes false.
		/// Failures return false without a dialog.
		/// </summary>
		public static async Task<bool> DeleteUser(IPCLController controller)
		{
			if (await controller.ShowLocalizedMessageBox("DDPS2_Option_AccountDeleteConfirm", DialogButtons.YesNo) != DialogResult.Yes)
			{
				return false;
			}

			if (await controller.ShowLocalizedMessageBox("DDPS2_Option_AccountDeleteReConfirm", DialogButtons.YesNo) != DialogResult.Yes)
			{
				return false;
			}

			CancellationToken token = controller.ShowWaiting(false);
			DeleteUserRequest request = new DeleteUserRequest();

			SimpleResponse response = await DokiClient.SSLRequest<SimpleResponse>(ProtocolNameS2.DeleteUser, request, token);
			controller.HideWaiting();

			if (response != null)
			{
				if (response.ResultCode == 0)
				{
					SavedPushId = "";
					DokiOption.LinkedAccount = "";
					AccessToken = "";
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True for any reachability other than NotReachable.
		/// </summary>
		public static bool CheckInternetConnected()
		{
			return PCLNetwork.GetReachability() != NetworkStatus.NotReachable;
		}

		/// <summary>
		/// Startup order: server check first, then the version dialog, but only if the check
		/// passed.
		/// </summary>
		public static async Task<bool> Loading(IPCLController controller)
		{
			if (!await CheckServer(controller))
			{
				return false;
			}

			await NewVersionCheck(controller);


			return true;
		}

		/// <summary>
		/// Uses the lowercased locale as the resource key, e.g. "ko_KR" becomes "ko_kr". When the
		/// lookup gives back the key itself, the name for "un_kn" is used instead.
		/// </summary>
		public static string CountryName(string locale)
		{
			string code = locale.ToLower();
			string name = PCLLocal.GetString(code);
			if (name == code)
			{
				name = PCLLocal.GetString("un_kn");
			}

			return name;
		}

		/// <summary>
		/// Set once the culture's "g" format throws; after that, DateText always uses the manual
		/// format.
		/// </summary>
		static bool calendarBug = false;

		/// <summary>
		/// Formats a server time as relative text when SimpleTime is on and the time is less than
		/// 24 hours ago, and as a short date and time otherwise. Example: 90 minutes ago uses the
		/// minutes format with 90; 150 minutes uses the hours format with 2, since a TotalHours of
		/// 2.5 is truncated.
		/// </summary>
		public static string DateText(DateTime date)
		{
			DateTimeOffset offset;
			try
			{
				// Applies a fixed +9 hour offset. The constructor throws when the date's Kind
				// conflicts with that offset, e.g. for a UTC date, and the fallback text is
				// returned.
				offset = new DateTimeOffset(date, TimeSpan.FromHours(9));
			}
			catch (Exception)
			{
				return "sometime...";
			}

			if (DokiOption.SimpleTime)
			{
				// A time in the future gives a negative span, which falls into the moments-ago
				// branch.
				TimeSpan span = DateTimeOffset.Now - offset;

				if (span.TotalMinutes < 1)
				{
					return PCLLocal.GetString("momentsago");
				}
				else if (span.TotalMinutes < 120)
				{
					return PCLLocal.GetString("minsago_format", (int)span.TotalMinutes);
				}
				else if (span.TotalHours < 24)
				{
					return PCLLocal.GetString("hoursago_format", (int)span.TotalHours);
				}
			}

			if (calendarBug)
			{
				// Manual day/month/year hour:minute format with zero padding, so day 3 prints as
				// 03.
				return string.Format("{0:D2}/{1:D2}/{2:D4} {3:D2}:{4:D2}", offset.Day, offset.Month, offset.Year, offset.Hour, offset.Minute);
			}

			try
			{
				return offset.ToString("g");
			}
			catch (Exception)
			{
				calendarBug = true;

				return string.Format("{0:D2}/{1:D2}/{2:D4} {3:D2}:{4:D2}", offset.Day, offset.Month, offset.Year, offset.Hour, offset.Minute);
			}
		}

		/// <summary>
		/// Backing field for LocaleTable, built on first access and then reused.
		/// </summary>
		static Dictionary<string, string> localeTable;

		/// <summary>
		/// Maps two-letter country codes to locale strings; LocaleCode looks up the device country
		/// here.
		/// </summary>
		public static Dictionary<string, string> LocaleTable
		{
			get
			{
				if (localeTable == null)
				{
					localeTable = new Dictionary<string, string>()
					{
						{ "KR", "ko_KR" },
						{ "JP", "ja_JP" },
						{ "US", "en_US" },
						{ "TH", "th_TH" },
						{ "TW", "zh_Hant_TW" },
						{ "FR", "fr_FR" },
						{ "RU", "ru_RU" },
						{ "HK", "zh_Hans_HK" },
						{ "ID", "id_ID" },
						{ "CN", "zh_Hans_CN" },
						{ "AF", "fa_AF" },
						{ "AL", "sq_AL" },
						{ "DZ", "ar_DZ" },
						{ "AS", "en_AS" },
						{ "AO", "pt_AO" },
						{ "AR", "es_AR" },
						{ "AM", "hy_AM" },
						{ "AW", "nl_AW" },
						{ "AU", "en_AU" },
						{ "AT", "de_AT" },
						{ "AZ", "az_Cyrl_AZ" },
						{ "BH", "ar_BH" },
						{ "BD", "bn_BD" },
						{ "BB", "en_BB" },
						{ "BY", "be_BY" },
						{ "BE", "nl_BE" },
						{ "BZ", "en_BZ" },
						{ "BJ", "fr_BJ" },
						{ "BM", "en_BM" },
						{ "BO", "es_BO" },
						{ "BA", "bs_BA" },
						{ "BW", "en_BW" },
						{ "BR", "pt_BR" },
						{ "BN", "ms_BN" },
						{ "BG", "bg_BG" },
						{ "BF", "fr_BF" },
						{ "MM", "my_MM" },
						{ "BI", "fr_BI" },
						{ "KH", "km_KH" },
						{ "CM", "fr_CM" },
						{ "CA", "en_CA" },
						{ "CV", "kea_CV" },
						{ "CF", "fr_CF" },
						{ "TD", "fr_TD" },
						{ "CL", "es_CL" },
						{ "CO", "es_CO" },
						{ "KM", "fr_KM" },
						{ "CR", "es_CR" },
						{ "CI", "fr_CI" },
						{ "HR", "hr_HR" },
						{ "CY", "el_CY" },
						{ "CZ", "cs_CZ" },
						{ "CD", "fr_CD" },
						{ "DK", "da_DK" },
						{ "DJ", "so_DJ" },
						{ "DO", "es_DO" },
						{ "EC", "es_EC" },
						{ "EG", "ar_EG" },
						{ "SV", "es_SV" },
						{ "GQ", "es_GQ" },
						{ "ER", "ti_ER" },
						{ "EE", "et_EE" },
						{ "ET", "am_ET" },
						{ "FO", "fo_FO" },
						{ "FI", "fi_FI" },
						{ "GF", "fr_GF" },
						{ "GA", "fr_GA" },
						{ "GE", "ka_GE" },
						{ "DE", "de_DE" },
						{ "GH", "ak_GH" },
						{ "GR", "el_GR" },
						{ "GL", "kl_GL" },
						{ "GP", "fr_GP" },
						{ "GU", "en_GU" },
						{ "GT", "es_GT" },
						{ "GN", "fr_GN" },
						{ "GW", "pt_GW" },
						{ "GY", "en_GY" },
						{ "HN", "es_HN" },
						{ "HU", "hu_HU" },
						{ "IS", "is_IS" },
						{ "IN", "hi_IN" },
						{ "IR", "fa_IR" },
						{ "IQ", "ar_IQ" },
						{ "IE", "en_IE" },
						{ "IL", "he_IL" },
						{ "IT", "it_IT" },
						{ "JM", "en_JM" },
						{ "JO", "ar_JO" },
						{ "KZ", "kk_Cyrl_KZ" },
						{ "KE", "dav_KE" },
						{ "KW", "ar_KW" },
						{ "LV", "lv_LV" },
						{ "LB", "ar_LB" },
						{ "LY", "ar_LY" },
						{ "LI", "de_LI" },
						{ "LT", "lt_LT" },
						{ "LU", "de_LU" },
						{ "MO", "zh_Hans_MO" },
						{ "MK", "mk_MK" },
						{ "MG", "fr_MG" },
						{ "MY", "ms_MY" },
						{ "ML", "fr_ML" },
						{ "MT", "en_MT" },
						{ "MH", "en_MH" },
						{ "MQ", "fr_MQ" },
						{ "MU", "en_MU" },
						{ "YT", "fr_YT" },
						{ "MX", "es_MX" },
						{ "MD", "ro_MD" },
						{ "MC", "fr_MC" },
						{ "ME", "sr_Cyrl_ME" },
						{ "MA", "ar_MA" },
						{ "MZ", "pt_MZ" },
						{ "NA", "af_NA" },
						{ "NP", "ne_NP" },
						{ "NL", "nl_NL" },
						{ "NZ", "en_NZ" },
						{ "NI", "es_NI" },
						{ "NE", "fr_NE" },
						{ "NG", "ha_Latn_NG" },
						{ "MP", "en_MP" },
						{ "NO", "nb_NO" },
						{ "OM", "ar_OM" },
						{ "PK", "pa_Arab_PK" },
						{ "PA", "es_PA" },
						{ "PY", "es_PY" },
						{ "PE", "es_PE" },
						{ "PH", "en_PH" },
						{ "PL", "pl_PL" },
						{ "PT", "pt_PT" },
						{ "PR", "es_PR" },
						{ "QA", "ar_QA" },
						{ "CG", "fr_CG" },
						{ "RE", "fr_RE" },
						{ "RO", "ro_RO" },
						{ "RW", "fr_RW" },
						{ "BL", "fr_BL" },
						{ "MF", "fr_MF" },
						{ "ST", "pt_ST" },
						{ "SA", "ar_SA" },
						{ "SN", "dyo_SN" },
						{ "RS", "sr_Cyrl_RS" },
						{ "SG", "zh_Hans_SG" },
						{ "SK", "sk_SK" },
						{ "SI", "sl_SI" },
						{ "SO", "so_SO" },
						{ "ZA", "af_ZA" },
						{ "ES", "es_ES" },
						{ "LK", "si_LK" },
						{ "SD", "nus_SD" },
						{ "SE", "sv_SE" },
						{ "CH", "de_CH" },
						{ "SY", "ar_SY" },
						{ "TZ", "sw_TZ" },
						{ "TG", "fr_TG" },
						{ "TO", "to_TO" },
						{ "TT", "en_TT" },
						{ "TN", "ar_TN" },
						{ "TR", "tr_TR" },
						{ "VI", "en_VI" },
						{ "UG", "cgg_UG" },
						{ "UA", "ru_UA" },
						{ "AE", "ar_AE" },
						{ "GB", "en_GB" },
						{ "UY", "es_UY" },
						{ "UZ", "uz_Cyrl_UZ" },
						{ "VE", "es_VE" },
						{ "VN", "vi_VN" },
						{ "YE", "ar_YE" },
						{ "ZM", "bem_ZM" },
						{ "ZW", "nd_ZW" }
					};
				}

				return localeTable;
			}
		}
	}
}
