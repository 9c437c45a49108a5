// Stand-in for the network between the app and its servers: an HTTP proxy on 127.0.0.1 that answers
// every host the app calls itself. Plain requests come in absolute form; an https host is reached
// through CONNECT and TLS under a certificate that the proxy's own CA signs. Other hosts get 502.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Server
{
	class Req
	{
		public string Method, Host, Path, Query;
		public Dictionary<string, string> Headers = new(StringComparer.OrdinalIgnoreCase);
		public byte[] Body;

		public string Text => Encoding.UTF8.GetString(Body);

		public string Arg(string name) => Args(Query).GetValueOrDefault(name);

		// name=value pairs of a query string or a form body, URL-decoded
		public static Dictionary<string, string> Args(string text) =>
			text.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
				.DistinctBy(p => p[0]).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
	}

	class Resp
	{
		public int Status = 200;
		public string Type = "text/plain", Location;
		public byte[] Body = [];

		public static Resp Of(string text, string type = "text/plain") => new() { Body = Encoding.UTF8.GetBytes(text), Type = type };

		public static Resp Fail(int status) => new() { Status = status };
	}

	static class Proxy
	{
		public static readonly Dictionary<string, Func<Req, Resp>> Hosts = new(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, X509Certificate2> certs = new();
		static readonly object gate = new();
		public const string CaName = "Postcards stand-in CA";
		static X509Certificate2 ca;

		// Makes the CA and returns its certificate as PEM, after a line that names it.
		public static string MakeCa()
		{
			var request = new CertificateRequest("CN=" + CaName, ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
			request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
			ca = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
			return $"# {CaName}\n{ca.ExportCertificatePem()}\n";
		}

		static X509Certificate2 CertificateFor(string host)
		{
			lock (certs)
			{
				if (!certs.TryGetValue(host, out var cert))
				{
					var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
					var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
					var names = new SubjectAlternativeNameBuilder();
					names.AddDnsName(host);
					request.CertificateExtensions.Add(names.Build());
					request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
					request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
					byte[] serial = RandomNumberGenerator.GetBytes(16);
					serial[0] &= 0x7f;
					using var signed = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1), serial);
					certs[host] = cert = signed.CopyWithPrivateKey(key);
				}
				return cert;
			}
		}

		public static async Task Run(int port)
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine($"listening on 127.0.0.1:{port}");
			while (true)
			{
				_ = Connection(await listener.AcceptTcpClientAsync());
			}
		}

		static async Task Connection(TcpClient client)
		{
			using (client)
			{
				try
				{
					await Serve(client.GetStream(), null);
				}
				catch (Exception e) when (e is IOException or System.Security.Authentication.AuthenticationException or ObjectDisposedException)
				{
				}
			}
		}

		// Answers requests on one connection until it closes; tunnel is the host of a CONNECT.
		static async Task Serve(Stream stream, string tunnel)
		{
			string line;
			while ((line = await ReadLine(stream)) != null)
			{
				string[] first = line.Split(' ');
				if (first.Length < 3)
				{
					continue;
				}
				var req = new Req { Method = first[0], Host = tunnel };
				while ((line = await ReadLine(stream)) is { Length: > 0 })
				{
					int colon = line.IndexOf(':');
					if (colon > 0)
					{
						req.Headers[line[..colon].Trim()] = line[(colon + 1)..].Trim();
					}
				}
				// The body is read only by Content-Length, and a request without that header is
				// taken to have none; HTTP/1.1 also lets a client send a chunked body, which this
				// proxy does not decode.
				req.Body = new byte[int.TryParse(req.Headers.GetValueOrDefault("Content-Length"), out int length) ? length : 0];
				await stream.ReadExactlyAsync(req.Body);

				string target = first[1];
				if (req.Method == "CONNECT")
				{
					string host = target.Split(':')[0];
					if (!Hosts.ContainsKey(host))
					{
						await Write(stream, Resp.Fail(502));
						return;
					}
					await stream.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray());
					using var tls = new SslStream(stream);
					// Real hosts present certificates from public authorities, but this one is
					// signed by the CA that MakeCa writes out, so a client accepts it only if it
					// trusts that file, which the tests arrange through SSL_CERT_FILE.
					await tls.AuthenticateAsServerAsync(CertificateFor(host));
					await Serve(tls, host);
					return;
				}
				if (tunnel == null)
				{
					int start = target.IndexOf("://") + 3;
					int slash = target.IndexOf('/', Math.Max(start, 0));
					if (slash < 0)
					{
						slash = target.Length;
						target += "/";
					}
					req.Host = start < 3 ? "" : target[start..slash].Split(':')[0];
					target = target[slash..];
				}
				int query = target.IndexOf('?');
				req.Path = query < 0 ? target : target[..query];
				req.Query = query < 0 ? "" : target[(query + 1)..];

				Resp resp = Resp.Fail(502);
				if (Hosts.TryGetValue(req.Host, out var handler))
				{
					try
					{
						lock (gate)
						{
							resp = handler(req);
						}
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
						resp = Resp.Fail(500);
					}
				}
				Console.WriteLine($"{req.Method} {req.Host}{req.Path} {resp.Status}");
				await Write(stream, resp);
				if (req.Headers.GetValueOrDefault("Connection") is "close" or "Close")
				{
					return;
				}
			}
		}

		static async Task<string> ReadLine(Stream stream)
		{
			var bytes = new List<byte>();
			var one = new byte[1];
			while (await stream.ReadAsync(one) == 1)
			{
				if (one[0] == '\n')
				{
					return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
				}
				bytes.Add(one[0]);
			}
			return null;
		}

		static async Task Write(Stream stream, Resp resp)
		{
			// The reason phrase is the HttpStatusCode enum name, so 404 gives NotFound where HTTP
			// servers send Not Found.
			string head = $"HTTP/1.1 {resp.Status} {(HttpStatusCode)resp.Status}\r\nContent-Type: {resp.Type}\r\nContent-Length: {resp.Body.Length}\r\n"
				+ (resp.Location == null ? "" : $"Location: {resp.Location}\r\n") + "\r\n";
			await stream.WriteAsync(Encoding.UTF8.GetBytes(head));
			await stream.WriteAsync(resp.Body);
			await stream.FlushAsync();
		}
	}
}
