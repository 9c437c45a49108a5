// Stand-in for every server the app calls: the app's API and image servers (Api.cs) and the outside
// services (Outside.cs), behind one HTTP proxy on 127.0.0.1 (Proxy.cs). It writes its CA certificate,
// then prints "listening on 127.0.0.1:PORT".
// Settings (environment variables):
//   SERVER_PORT            the proxy's port (default 8888)
//   SERVER_CA_FILE         where the CA certificate (PEM) goes (default SSL_CERT_FILE, else ca.pem beside the program);
//                          a file there that holds anything else (such as the system's bundle) is left alone
//   SERVER_MIN_VERSION     CheckServer answers LimitVersion to a client version below it (default 0)
//   SERVER_DOWN            1: CheckServer answers ServerDown
//   SERVER_NOTICE          a notice that CheckServer sends (the same text in every language)
//   SERVER_CAPTCHA_AFTER   postcards and replies a writer may send between captchas (default 10)
//   SERVER_REPORTS_TO_BAN  reports from this many users ban a writer (default 3)
//   SERVER_FACEBOOK_NAME, SERVER_GOOGLE_NAME  the name of the one account of each sign-in
using Server;

string caFile = Settings.Get("SERVER_CA_FILE") ?? Settings.Get("SSL_CERT_FILE") ?? Path.Combine(AppContext.BaseDirectory, "ca.pem");
if (File.Exists(caFile) && new FileInfo(caFile).Length > 0 && !File.ReadAllText(caFile).StartsWith("# " + Proxy.CaName))
{
	Console.Error.WriteLine($"{caFile} holds something other than this server's CA; set SERVER_CA_FILE or SSL_CERT_FILE to another file");
	return 1;
}
File.WriteAllText(caFile, Proxy.MakeCa());
Proxy.Hosts["ddps2.api.example"] = Api.ApiHost;
Proxy.Hosts["ddps2.image.example"] = Api.ImageHost;
Proxy.Hosts["captcha.example"] = Outside.CaptchaPage;
Proxy.Hosts["www.facebook.com"] = Outside.FacebookDialog;
Proxy.Hosts["graph.facebook.com"] = Outside.FacebookGraph;
Proxy.Hosts["accounts.google.com"] = Outside.GoogleAuth;
Proxy.Hosts["www.googleapis.com"] = Outside.GoogleApis;
Proxy.Hosts["translate.google.com"] = Outside.Translate;
Proxy.Hosts["www.bing.com"] = Outside.Probe;
await Proxy.Run(Settings.Number("SERVER_PORT", 8888));
return 0;

namespace Server
{
	static class Settings
	{
		public static string Get(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : null;

		public static int Number(string name, int fallback) => int.TryParse(Get(name), out int n) ? n : fallback;

		public static readonly int MinVersion = Number("SERVER_MIN_VERSION", 0);
		public static readonly int CaptchaAfter = Number("SERVER_CAPTCHA_AFTER", 10);
		public static readonly int ReportsToBan = Number("SERVER_REPORTS_TO_BAN", 3);
		public static readonly bool Down = Get("SERVER_DOWN") == "1";
		public static readonly string Notice = Get("SERVER_NOTICE");
		public static readonly string FacebookName = Get("SERVER_FACEBOOK_NAME") ?? "Facebook User";
		public static readonly string GoogleName = Get("SERVER_GOOGLE_NAME") ?? "Google User";
	}
}
