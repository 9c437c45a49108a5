using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
	/// <summary>The server stand-in in its own process, with its settings, on a free port.</summary>
	sealed class ServerProcess : IDisposable
	{
		readonly Process process;

		public ServerProcess(params (string name, string value)[] settings)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			CaFile = Path.Combine(PhoneProcess.NewDataDir(), "ca.pem");
			var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Server.dll") })
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.Environment["SERVER_PORT"] = Port.ToString();
			start.Environment["SERVER_CA_FILE"] = CaFile;
			foreach (var (name, value) in settings) start.Environment[name] = value;
			process = Process.Start(start);
			process.StandardError.ReadToEndAsync();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on")) { }
			process.StandardOutput.ReadToEndAsync();
		}

		public int Port { get; }

		public string CaFile { get; }

		public void Dispose()
		{
			process.Kill();
			process.Dispose();
		}
	}

	/// <summary>A phone that stays up while a test does other things: each command returns once its screen shows.</summary>
	sealed class PhoneSession
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		int screens;

		public PhoneSession(string dataDir, ServerProcess server)
		{
			process = Process.Start(PhoneProcess.Start(null, dataDir, server));
			process.StandardError.ReadToEndAsync();
			new Thread(() =>
			{
				string line;
				while ((line = process.StandardOutput.ReadLine()) != null)
				{
					lock (output)
					{
						output.AppendLine(line);
						if (line.StartsWith("== ") || line.StartsWith("! ")) screens++;
						Monitor.PulseAll(output);
					}
				}
			}) { IsBackground = true }.Start();
			Wait(1);
		}

		void Wait(int count)
		{
			lock (output)
			{
				while (screens < count) Monitor.Wait(output);
			}
		}

		public void Do(string command)
		{
			int next = screens + 1;
			process.StandardInput.WriteLine(command);
			Wait(next);
		}

		/// <summary>Quits the phone and returns its screens.</summary>
		public string[] Quit()
		{
			process.StandardInput.Close();
			process.WaitForExit(120000);
			lock (output) return output.ToString().Split("== ").Skip(1).Select(s => "== " + s).ToArray();
		}
	}

	/// <summary>A stand-in phone in its own process (one phone a process), driven by console commands.</summary>
	static class PhoneProcess
	{
		public static string NewDataDir() => Directory.CreateTempSubdirectory("phone").FullName;

		/// <summary>Runs the phone on a data folder, against the server when one is given, and returns its screens.</summary>
		public static string[] Run(string dataDir, ServerProcess server, params string[] commands) => RunIn(null, dataDir, server, commands);

		/// <summary>The same, on a phone set to a locale such as ko-KR.</summary>
		public static string[] RunIn(string locale, string dataDir, ServerProcess server, params string[] commands)
		{
			using var process = Process.Start(Start(locale, dataDir, server));
			var error = process.StandardError.ReadToEndAsync();
			foreach (var command in commands) process.StandardInput.WriteLine(command);
			process.StandardInput.Close();
			var output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(120000)) process.Kill();
			return output.Split("== ").Skip(1).Select(s => "== " + s).Append(error.Result).ToArray();
		}

		public static ProcessStartInfo Start(string locale, string dataDir, ServerProcess server)
		{
			var args = new List<string> { Path.Combine(AppContext.BaseDirectory, "example.dll"), "--data", dataDir };
			if (locale != null) args.AddRange(new[] { "--locale", locale });
			var start = new ProcessStartInfo("dotnet", args)
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			foreach (var name in new[] { "HTTP_PROXY", "HTTPS_PROXY", "http_proxy", "https_proxy", "ALL_PROXY", "all_proxy" }) start.Environment.Remove(name);
			if (server != null)
			{
				start.Environment["HTTP_PROXY"] = start.Environment["HTTPS_PROXY"] = "http://127.0.0.1:" + server.Port;
				start.Environment["SSL_CERT_FILE"] = server.CaFile;
			}
			return start;
		}

		/// <summary>The first start on a new phone, through the terms, captcha and gender screens to the main menu.</summary>
		public static readonly string[] SignUp = { "press positive", "tap DDPS2_AgreeButton", "link 0", "tap MaleClicked", "tap DDPS2_Start" };

		public static readonly string[] SignUpFemale = { "press positive", "tap DDPS2_AgreeButton", "link 0", "tap FemaleClicked", "tap DDPS2_Start" };

		/// <summary>Commands after commands: each of MORE is one command or a list of them.</summary>
		public static string[] Then(this string[] first, params object[] more) => first.Concat(more.SelectMany(m => m as string[] ?? new[] { (string)m })).ToArray();

		/// <summary>A postcard to the world, from the main menu.</summary>
		public static string[] Write(string text) => new[] { "tap DDPS2_MainMenu_SendWorld", "type input " + text, "tap SendButtonClicked" };

		/// <summary>A postcard to the world's women readers, from the main menu.</summary>
		public static string[] WriteToWomen(string text) => new[] { "tap DDPS2_MainMenu_SendWorld", "type input " + text, "tap ToFemaleButtonClicked", "tap SendButtonClicked" };

		/// <summary>The reply of a phone to the first thread of its inbox.</summary>
		public static string[] Reply(string text) => new[] { "tap DDPS2_MainMenu_ReadPost", "tap ReplyButtonClicked", "type input " + text, "tap SendButtonClicked" };

		/// <summary>The file that keeps a phone's preferences, for a test that sets up a phone used before.</summary>
		public static string Preferences(string dataDir) => Path.Combine(dataDir, "shared_prefs", "com.welrelio.dokidokipostbox_preferences.json");
	}
}
