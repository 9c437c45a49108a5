// Stand-in for the app's API server and image server: the operations that DokiController calls, with
// the service's rules, and the images that ImageClient102 uploads and downloads. State is in memory.
using System.Text.Json;

namespace Server
{
	class User
	{
		public int No, Gender, Sent;
		public string Token, Device, Locale, PushId;
		public bool Banned, Deleted;
		public List<long> Inbox = new();
		public HashSet<int> ReportedBy = new();
	}

	class Msg
	{
		public long No, Root, ReplyOf;
		public int Writer, To, Gender, TargetGender;
		public bool Domestic;
		public string Locale, Text;
		public byte[] Picture;
		public DateTime Created;

		public object Reply => new { messageNo = No, rootNo = Root, replyOf = ReplyOf, writerNo = Writer, genderOfWriter = Gender,
			HasPicture = Picture != null, createdDate = Created, locale = Locale, message = Text };
	}

	static class Api
	{
		static readonly byte[] apiKey = Envelope.PasswordKey("[2016-03-16]\r\n[Melvibex.Server]\r\n[DokiDokiPostbox]");
		static readonly byte[] imageKey = Envelope.PasswordKey("[2016-01-21]\r\n[Melvibex.Server]\r\n[ImageServer]");
		static readonly List<User> users = new();
		static readonly Dictionary<long, Msg> msgs = new();
		static readonly List<Msg> unsent = new();
		static readonly Dictionary<string, byte[]> images = new();
		static readonly Dictionary<string, int> openIds = new();
		static readonly List<string> contacts = new();
		static readonly List<JsonElement> boards = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "homeboards.json"))).RootElement.EnumerateArray().ToList();
		static long lastMsg;

		static readonly Dictionary<string, Func<Q, object>> ops = new()
		{
			["CheckServer.103"] = CheckServer, ["DeviceLogin.103"] = DeviceLogin, ["NewUser.103"] = NewUser,
			["SyncInbox.103"] = SyncInbox, ["RefreshInbox.103"] = RefreshInbox, ["InboxCount.103"] = InboxCount,
			["GetPostcard.103"] = GetPostcard, ["NewPostcard.103"] = NewPostcard, ["ReplyPostcard.103"] = ReplyPostcard,
			["DeletePostcard.103"] = DeletePostcard, ["ReportPostcard.103"] = ReportPostcard, ["ChangeGender.103"] = ChangeGender,
			["ChangeLocale.103"] = ChangeLocale, ["SyncPushId.107"] = SyncPushId, ["DeleteUser.103"] = DeleteUser,
			["HomeBoardList.103"] = HomeBoardList, ["GetHomeBoard.103"] = GetHomeBoard, ["Captcha.103"] = Captcha,
			["GetPicture.103"] = GetPicture, ["ContactUs.103"] = ContactUs, ["OpenIdLogin.103"] = OpenIdLogin,
			["RegisterOpenId.103"] = RegisterOpenId, ["GetLinkedAccount.103"] = GetLinkedAccount, ["SafetyNet.103"] = SafetyNet,
		};

		// The handshake, then the request in its envelope; an unknown ticket fails the call, so the client
		// shakes hands again
		static Resp Serve(Req r, byte[] hostKey, string envelope, Func<string, Q, byte[], Resp> call)
		{
			string name = r.Path.TrimStart('/');
			if (name is "ClientHello.102" or "ServerHello.102")
			{
				return Envelope.Handshake(name, r.Text, hostKey);
			}
			var (key, q) = Envelope.Open(envelope);
			return key == null ? Resp.Fail(403) : q == null ? Resp.Fail(400) : call(name, q, key);
		}

		public static Resp ApiHost(Req r) => Serve(r, apiKey, r.Text,
			(name, q, key) => ops.TryGetValue(name, out var op) ? Resp.Of(Envelope.Seal(op(q), key)) : Resp.Fail(404));

		// Upload.102 and Download.102 carry the envelope in the query string; the image is raw AES bytes
		public static Resp ImageHost(Req r) => Serve(r, imageKey, Uri.UnescapeDataString(r.Query), (name, q, key) =>
		{
			if (name == "Upload.102" && Envelope.Decrypt(r.Body, key) is { Length: > 0 } image)
			{
				string token = Envelope.NewToken();
				images[token] = image;
				return Resp.Of(Envelope.Seal(new { UploadToken = token }, key));
			}
			if (name == "Download.102" && q.DownloadToken != null && images.TryGetValue(q.DownloadToken, out var bytes))
			{
				return new Resp { Body = Envelope.Encrypt(bytes, key), Type = "application/octet-stream" };
			}
			return Resp.Fail(404);
		});

		static User Caller(Q q) => q.AccessToken == null ? null : users.Find(u => u.Token == q.AccessToken);

		static User ByDevice(string device) => device == null ? null : users.Find(u => u.Device == device);

		static User ByNo(int no) => users.Find(u => u.No == no);

		static object Result(bool ok) => new { ResultCode = ok ? 0 : 1 };

		// A banned user gets no token, only the ban
		static object Login(User u) => new { AccessToken = u is { Banned: false } ? u.Token : null, Banned = u?.Banned ?? false };

		// Someone who wrote or received a message of the thread
		static bool Reads(User u, Msg m) => msgs.Values.Any(x => x.Root == m.Root && (x.Writer == u.No || x.To == u.No));

		static void Give(User to, Msg m)
		{
			m.To = to.No;
			to.Inbox.Add(m.No);
			to.Inbox.Sort();
		}

		// To one other user, neither banned nor deleted, of the same locale when domestic, of the target
		// gender unless 0, with the fewest postcards waiting
		static bool Deliver(Msg m)
		{
			var to = users.Where(u => u.No != m.Writer && !u.Banned && !u.Deleted && (!m.Domestic || u.Locale == m.Locale)
				&& (m.TargetGender == 0 || u.Gender == m.TargetGender)).MinBy(u => u.Inbox.Count);
			if (to != null)
			{
				Give(to, m);
			}
			return to != null;
		}

		// A caller that may send this text: known, neither banned nor deleted; null otherwise
		static User Writer(Q q) => Caller(q) is { Banned: false, Deleted: false } u && !string.IsNullOrWhiteSpace(q.Text) ? u : null;

		// Counts a postcard or reply towards the next captcha; false past the limit
		static bool Count(User u)
		{
			if (u.Sent >= Settings.CaptchaAfter)
			{
				return false;
			}
			u.Sent++;
			return true;
		}

		static Msg Post(User u, string text, Msg parent)
		{
			var m = new Msg { No = ++lastMsg, ReplyOf = parent?.No ?? 0, Writer = u.No, Gender = u.Gender, Locale = u.Locale, Text = text.Trim(),
				Created = new DateTime(DateTime.UtcNow.AddHours(9).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond) };
			m.Root = parent?.Root ?? m.No;
			msgs[m.No] = m;
			return m;
		}

		static object CheckServer(Q q) => new { ServerDown = Settings.Down, LimitVersion = q.Version < Settings.MinVersion,
			Notice = Settings.Notice == null ? null : new Dictionary<string, string> { ["en"] = Settings.Notice } };

		static object DeviceLogin(Q q) => Login(ByDevice(q.DeviceToken));

		static object NewUser(Q q)
		{
			if (string.IsNullOrEmpty(q.DeviceToken))
			{
				return Login(null);
			}
			if (ByDevice(q.DeviceToken) == null)
			{
				users.Add(new User { No = 10 + users.Count, Token = Envelope.NewToken(), Device = q.DeviceToken, Locale = q.Locale, Gender = q.Gender });
				unsent.RemoveAll(Deliver);
			}
			return DeviceLogin(q);
		}

		static object SyncInbox(Q q)
		{
			var u = Caller(q);
			return new { Status = u == null ? 3 : u.Deleted ? 1 : u.Banned ? 2 : 0, MessageNoList = u?.Inbox ?? new List<long>() };
		}

		static object RefreshInbox(Q q) => Caller(q) is { } u ? new { MessageNoList = u.Inbox.Where(n => n > q.RefreshNo).ToList() } : null;

		static object InboxCount(Q q) => Caller(q) is { } u ? new { u.Inbox.Count } : null;

		// The message and its ancestors, newest first
		static object GetPostcard(Q q)
		{
			if (Caller(q) is not { } u || !msgs.TryGetValue(q.MessageNo, out var m) || !Reads(u, m))
			{
				return null;
			}
			var list = new List<object>();
			for (; m != null && list.Count < q.MessageCount; m = msgs.GetValueOrDefault(m.ReplyOf))
			{
				list.Add(m.Reply);
			}
			return new { MessageList = list };
		}

		static object NewPostcard(Q q)
		{
			if (Writer(q) is not { } u)
			{
				return Result(false);
			}
			if (!Count(u))
			{
				return new { ResultCode = -1 };
			}
			var m = Post(u, q.Text, null);
			m.Domestic = q.Domestic;
			m.TargetGender = q.TargetGender;
			if (!Deliver(m))
			{
				unsent.Add(m);
			}
			return Result(true);
		}

		// The reply goes to the writer of the message it answers, which leaves the caller's inbox
		static object ReplyPostcard(Q q)
		{
			byte[] picture = null;
			if (Writer(q) is not { } u || !u.Inbox.Contains(q.MessageNo) || (!string.IsNullOrEmpty(q.UploadToken) && !images.TryGetValue(q.UploadToken, out picture)))
			{
				return Result(false);
			}
			if (!Count(u))
			{
				return new { ResultCode = -1 };
			}
			var parent = msgs[q.MessageNo];
			var m = Post(u, q.Text, parent);
			m.Picture = picture;
			u.Inbox.Remove(parent.No);
			Give(ByNo(parent.Writer), m);
			return Result(true);
		}

		static object DeletePostcard(Q q) => Result(Caller(q)?.Inbox.Remove(q.MessageNo) == true);

		static object ReportPostcard(Q q)
		{
			if (Caller(q) is not { } u || !u.Inbox.Remove(q.MessageNo))
			{
				return Result(false);
			}
			var writer = ByNo(msgs[q.MessageNo].Writer);
			writer.ReportedBy.Add(u.No);
			writer.Banned |= writer.ReportedBy.Count >= Settings.ReportsToBan;
			return Result(true);
		}

		static object ChangeGender(Q q)
		{
			var u = Caller(q);
			if (u != null)
			{
				u.Gender = q.Gender;
			}
			return Result(u != null);
		}

		static object ChangeLocale(Q q)
		{
			var u = string.IsNullOrEmpty(q.Locale) ? null : Caller(q);
			if (u != null)
			{
				u.Locale = q.Locale;
			}
			return Result(u != null);
		}

		static object SyncPushId(Q q)
		{
			var u = Caller(q);
			if (u != null)
			{
				u.PushId = q.PushId;
			}
			return new { PushId = u?.PushId };
		}

		// The user stays for the threads it wrote in; its device may start a new one
		static object DeleteUser(Q q)
		{
			var u = Caller(q);
			if (u != null)
			{
				u.Deleted = true;
				u.Device = null;
				u.Inbox.Clear();
			}
			return Result(u != null);
		}

		static string BoardId(JsonElement board) => board.GetProperty("Id").GetString();

		static object HomeBoardList(Q q) => new { List = boards.Select(BoardId).ToList() };

		static object GetHomeBoard(Q q) => new { List = boards.Where(b => q.List?.Contains(BoardId(b)) == true).ToList() };

		// A token that the captcha page issued, once; it lets the caller send again
		static object Captcha(Q q)
		{
			bool ok = q.ResponseToken != null && Outside.Captchas.Remove(q.ResponseToken);
			if (ok && Caller(q) is { } u)
			{
				u.Sent = 0;
			}
			return Result(ok);
		}

		// A download token for the picture of a message, in AccessToken
		static object GetPicture(Q q)
		{
			string token = null;
			if (Caller(q) is { } u && msgs.TryGetValue(q.MessageNo, out var m) && m.Picture != null && Reads(u, m))
			{
				images[token = Envelope.NewToken()] = m.Picture;
			}
			return new { AccessToken = token };
		}

		static object ContactUs(Q q)
		{
			if (string.IsNullOrWhiteSpace(q.Text))
			{
				return Result(false);
			}
			contacts.Add(q.Text);
			Console.WriteLine($"contact us from {q.DeviceToken}: {q.Text}");
			return Result(true);
		}

		static string OpenId(Q q) => Outside.Identity(q.OpenIdType, q.OpenIdToken) is { } name ? q.OpenIdType + ":" + name : null;

		// The user linked to the sign-in account takes this device
		static object OpenIdLogin(Q q)
		{
			var u = OpenId(q) is { } id && openIds.TryGetValue(id, out int no) ? ByNo(no) : null;
			if (u == null || u.Deleted || u.Banned || string.IsNullOrEmpty(q.DeviceToken))
			{
				return new { AccessToken = (string)null, Banned = u?.Banned ?? false };
			}
			if (ByDevice(q.DeviceToken) is { } other)
			{
				other.Device = null;
			}
			u.Device = q.DeviceToken;
			return Login(u);
		}

		static object RegisterOpenId(Q q)
		{
			var u = Caller(q);
			string id = OpenId(q);
			if (u != null && id != null)
			{
				// The new account replaces the one linked before
				foreach (var old in openIds.Where(p => p.Value == u.No).ToList()) openIds.Remove(old.Key);
				openIds[id] = u.No;
			}
			return Result(u != null && id != null);
		}

		static object GetLinkedAccount(Q q) => Caller(q) is { } u
			? new { Name = openIds.Where(p => p.Value == u.No).Select(p => p.Key.Split(':', 2)[1]).LastOrDefault() } : null;

		static object SafetyNet(Q q) => Result(!string.IsNullOrEmpty(q.ResponseToken));
	}
}
