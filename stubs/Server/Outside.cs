// Stand-ins for the outside services the app calls: the captcha page, Facebook and Google sign-in (one
// account each), the translate page and the reachability probe.
using System.Text.Json;

namespace Server
{
	static class Outside
	{
		public static readonly HashSet<string> Captchas = new();
		// "Facebook:token", "GoogleCode:code", "Google:token" -> the account's name
		static readonly Dictionary<string, string> issued = new();

		public static string Identity(string service, string token) => issued.GetValueOrDefault(service + ":" + token);

		static string Issue(string kind, string name)
		{
			string token = Envelope.NewToken();
			issued[kind + ":" + token] = name;
			return token;
		}

		static Resp Json(object reply, int status = 200) => new() { Status = status, Type = "application/json", Body = JsonSerializer.SerializeToUtf8Bytes(reply) };

		static Resp Html(string body) => Resp.Of($"<html><body>{body}</body></html>", "text/html");

		// A page with a fresh token and the one link that the app's web view takes
		public static Resp CaptchaPage(Req r)
		{
			if (r.Path != "/captcha2.html")
			{
				return Resp.Fail(404);
			}
			string token = Envelope.NewToken();
			Captchas.Add(token);
			return Html($"<p>Captcha</p><a href=\"ddps2://captcha.php?r={token}\">I am not a robot</a>");
		}

		// The dialog redirects at once to the app's redirect with a fresh token in the fragment
		public static Resp FacebookDialog(Req r) => r.Path == "/dialog/oauth" && r.Arg("redirect_uri") is { } back
			? new Resp { Status = 302, Location = $"{back}#access_token={Issue("Facebook", Settings.FacebookName)}&expires_in=5183999" }
			: Resp.Fail(404);

		public static Resp FacebookGraph(Req r) => r.Path == "/me" && Identity("Facebook", r.Arg("access_token")) is { } name
			? Json(new { name })
			: Json(new { error = new { message = "Invalid OAuth access token." } }, 400);

		// The authorization redirects at once to the app's redirect with a fresh code in the query
		public static Resp GoogleAuth(Req r) => r.Path == "/o/oauth2/v2/auth" && r.Arg("redirect_uri") is { } back
			? new Resp { Status = 302, Location = $"{back}?code={Issue("GoogleCode", Settings.GoogleName)}" }
			: Resp.Fail(404);

		// A code is exchanged once for a token; userinfo answers for an issued token
		public static Resp GoogleApis(Req r)
		{
			if (r.Path == "/oauth2/v4/token")
			{
				return issued.Remove("GoogleCode:" + Req.Args(r.Text).GetValueOrDefault("code"), out var name)
					? Json(new { access_token = Issue("Google", name), token_type = "Bearer" })
					: Json(new { error = "invalid_grant" }, 400);
			}
			string auth = r.Headers.GetValueOrDefault("Authorization") ?? "";
			return r.Path == "/oauth2/v2/userinfo" && auth.StartsWith("Bearer ") && Identity("Google", auth[7..]) is { } user
				? Json(new { name = user })
				: Json(new { error = "invalid_token" }, 401);
		}

		// The text marked with the target language
		public static Resp Translate(Req r) => r.Path == "/m"
			? Html($"<div class=\"result-container\">[{r.Arg("tl")}] {r.Arg("q")?.Replace("&", "&amp;").Replace("<", "&lt;")}</div>")
			: Resp.Fail(404);

		public static Resp Probe(Req r) => Resp.Of("");
	}
}
