/*
 * Checks how the app answers the server's startup states and account records, each case on a fresh
 * ServerProcess set up by name-value pairs. Maintenance and a too-high minimum version end the app
 * after OK. A notice is shown before the usual start. A known device logs straight in, a postcard
 * and its reply travel between two phones, and a phone whose account a new server lacks is told to
 * reinstall.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The app's client (DokiController over HttpClient102) against the server stand-in, through phones.</summary>
	public class ServerTests
	{
		[Fact]
		public void CheckServerAnswersDownNoticeAndVersionLimit()
		{
			using (var down = new ServerProcess(("SERVER_DOWN", "1")))
			{
				var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), down, "press positive");
				Assert.Contains("message: The server is under maintenance.", screens[0]);
				Assert.StartsWith("== (app closed)", screens[1]);
			}
			// A notice set while the server is down replaces the default maintenance text.
			using (var downWithNotice = new ServerProcess(("SERVER_DOWN", "1"), ("SERVER_NOTICE", "Back at noon")))
			{
				Assert.Contains("message: Back at noon", PhoneProcess.Run(PhoneProcess.NewDataDir(), downWithNotice)[0]);
			}
			using (var notice = new ServerProcess(("SERVER_NOTICE", "Hello all")))
			{
				// The first OK closes the notice and the second the welcome message; then the
				// terms screen shows.
				var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), notice, "press positive", "press positive");
				Assert.Contains("message: Hello all", screens[0]);
				Assert.StartsWith("== AgreeActivity", screens[2]);
			}
			// The app shows build 1 in its settings header, so a minimum of 2 opens the store and
			// closes the app.
			using (var version = new ServerProcess(("SERVER_MIN_VERSION", "2")))
			{
				var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), version, "press positive");
				Assert.Contains("message: A new version is out.", screens[0]);
				Assert.Contains("* store: https://play.google.com/store/apps/details?id=com.welrelio.dokidokipostbox", screens[1]);
				Assert.StartsWith("== (app closed)", screens[1]);
			}
		}

		[Fact]
		public void NewUserThenDeviceLoginOfTheSameDevice()
		{
			using var server = new ServerProcess();
			var phone = PhoneProcess.NewDataDir();
			Assert.StartsWith("== MainActivity", PhoneProcess.Run(phone, server, PhoneProcess.SignUp)[^2]);
			// A second launch on the same data directory skips sign-up.
			Assert.StartsWith("== MainActivity", PhoneProcess.Run(phone, server)[0]);
		}

		[Fact]
		public void PostcardReachesAnotherUserAndTheReplyComesBack()
		{
			using var server = new ServerProcess();
			string writer = PhoneProcess.NewDataDir(), reader = PhoneProcess.NewDataDir();
			PhoneProcess.Run(reader, server, PhoneProcess.SignUp);
			var sent = PhoneProcess.Run(writer, server, PhoneProcess.SignUp.Then(PhoneProcess.Write("Hello from the writer")));
			Assert.Contains("message: Your postcard was sent.", sent[^2]);
			var read = PhoneProcess.Run(reader, server, "tap DDPS2_MainMenu_ReadPost", "tap ReplyButtonClicked", "type input Hello back", "tap SendButtonClicked", "press positive");
			Assert.Contains("contentView TextView \"Hello from the writer\"", read[1]);
			Assert.Contains("DDPS2_EmptyText TextView", read[^2]);
			var back = PhoneProcess.Run(writer, server, "tap DDPS2_MainMenu_ReadPost");
			Assert.Contains("contentView TextView \"Hello back\"", back[^2]);
		}

		[Fact]
		public void AnAccountTheServerDoesNotKnowIsToldToReinstallWithoutACrash()
		{
			var phone = PhoneProcess.NewDataDir();
			// The account is made on one server, which is then disposed; the fresh server has no
			// record of it.
			using (var first = new ServerProcess()) PhoneProcess.Run(phone, first, PhoneProcess.SignUp);
			using var other = new ServerProcess();
			var screens = PhoneProcess.Run(phone, other);
			Assert.Contains("message: Your account is gone. Please reinstall the app.", screens[0]);
			Assert.DoesNotContain("crash", string.Join("", screens));
		}
	}
}
