using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>A stand-in phone in its own process (one phone a process), driven by console commands.</summary>
	static class PhoneProcess
	{
		public static string NewDataDir() => Directory.CreateTempSubdirectory("phone").FullName;

		public static string Run(string dataDir, params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), "--data", dataDir })
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using var process = Process.Start(start);
			var error = process.StandardError.ReadToEndAsync();
			foreach (var command in commands) process.StandardInput.WriteLine(command);
			process.StandardInput.Close();
			var output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(120000)) process.Kill();
			return output + error.Result;
		}
	}
}
