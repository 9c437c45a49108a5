/*
 * Follows a new user from the first launch to the main menu against a running ServerProcess: the
 * intro and update messages, the terms, the captcha link, gender choice and NewOrLogin, then
 * home-board notices, the inbox badge and the back key. Screens are indexed by step, with index 0
 * the launch.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>Starting the app, signing up, the main menu, relaunch and the back key, as a user taps.</summary>
	public class StartTests
	{
		[Fact]
		public void TheIntroShowsOnceAndALegacyInstallSeesTheUpdateOnce()
		{
			using var server = new ServerProcess();
			var phone = PhoneProcess.NewDataDir();
			// After the intro's OK the terms show. A second launch goes straight to the terms, so
			// the intro is not repeated.
			var first = PhoneProcess.Run(phone, server, "press positive");
			Assert.Contains("message: Welcome! Write a postcard", first[0]);
			Assert.StartsWith("== AgreeActivity", first[1]);
			Assert.StartsWith("== AgreeActivity", PhoneProcess.Run(phone, server)[0]);

			var legacy = PhoneProcess.NewDataDir();
			Directory.CreateDirectory(Path.Combine(legacy, "shared_prefs"));
			// Preferences holding only an older locale key make the app treat the install as an
			// update and show that message once.
			File.WriteAllText(Path.Combine(legacy, "shared_prefs", "com.welrelio.dokidokipostbox_preferences.json"), "{\"RandomMessageOptionStringLocale\":\"ko_KR\"}");
			Assert.Contains("message: The app was updated.", PhoneProcess.Run(legacy, server, "press positive")[0]);
			Assert.StartsWith("== AgreeActivity", PhoneProcess.Run(legacy, server)[0]);
		}

		[Fact]
		public void SignUpEndsOnTheMainMenuWithHomeBoardsAndThePushIdSent()
		{
			using var server = new ServerProcess();
			var phone = PhoneProcess.NewDataDir();
			var screens = PhoneProcess.Run(phone, server, PhoneProcess.SignUp);
			Assert.Contains("DDPS2_TermsOfUse_Detail TextView \"Postcards are anonymous.", screens[1]);
			// The captcha screen carries its link as link 0, which SignUp's third step follows.
			Assert.Contains("link 0: ddps2://captcha.php?r=", screens[2]);
			Assert.StartsWith("== GenderActivity", screens[3]);
			Assert.StartsWith("== NewOrLoginActivity", screens[4]);
			Assert.StartsWith("== MainActivity", screens[5]);
			Assert.Contains("DDPS2_Text2 TextView \"Welcome to the postbox\"", screens[5]);
			var prefs = File.ReadAllText(Path.Combine(phone, "shared_prefs", "com.welrelio.dokidokipostbox_preferences.json"));
			Assert.Contains("[fcm]", prefs);
		}

		[Fact]
		public void ACaptchaTokenUsedTwiceFailsAndStaysOnTheCaptchaScreen()
		{
			using var server = new ServerProcess();
			// The first three sign-up steps reach the captcha page, and its link is cut from the
			// line with link 0. A second phone opening the same link with web must fail and stay
			// on the captcha screen.
			var first = PhoneProcess.Run(PhoneProcess.NewDataDir(), server, PhoneProcess.SignUp.Take(3).ToArray());
			var link = first[2].Split('\n').First(l => l.Contains("link 0: ")).Split("link 0: ")[1].Trim();
			var second = PhoneProcess.Run(PhoneProcess.NewDataDir(), server, "press positive", "tap DDPS2_AgreeButton", "web " + link);
			Assert.StartsWith("== CaptchaActivity", second[^2]);
			Assert.Contains("message: The check failed. Please try again.", second[^2]);
		}

		[Fact]
		public void TheHomeBoardShowsItsNoticeAndOpensItsLinkOnlyOnOk()
		{
			using var server = new ServerProcess();
			// Screens: 6 the board's first notice with only OK, 8 a new board text after 28
			// seconds, 9 its notice. Cancelling at 10 opens nothing, while OK at 12 opens the
			// board's link in the browser.
			var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), server, PhoneProcess.SignUp.Concat(new[]
			{
				"tap DDPS2_HomeBoard", "press positive", "wait 28", "tap DDPS2_HomeBoard", "press negative", "tap DDPS2_HomeBoard", "press positive",
			}).ToArray());
			Assert.Contains("message: Write a postcard and someone somewhere will read it.", screens[6]);
			Assert.DoesNotContain("negative:", screens[6]);
			Assert.Contains("DDPS2_Text2 TextView \"Replies can carry a photo\"", screens[8]);
			Assert.Contains("message: Tap the photo button when you reply.", screens[9]);
			Assert.DoesNotContain("* browser", screens[10]);
			Assert.Contains("* browser: https://www.bing.com/", screens[12]);
		}

		[Fact]
		public void TheBadgeCountsTheInboxAndHidesAtZero()
		{
			using var server = new ServerProcess();
			string reader = PhoneProcess.NewDataDir();
			// Right after sign-up no badge shows. One postcard written to this phone shows 1 on
			// the next launch.
			Assert.DoesNotContain("DDPS2_Text3", PhoneProcess.Run(reader, server, PhoneProcess.SignUp)[^2]);
			PhoneProcess.Run(PhoneProcess.NewDataDir(), server, PhoneProcess.SignUp.Then(PhoneProcess.Write("A postcard for the badge")));
			Assert.Contains("DDPS2_Text3 TextView \"1\"", PhoneProcess.Run(reader, server)[0]);
		}

		[Fact]
		public void TheBackKeyClosesOnlyOnASecondPress()
		{
			using var server = new ServerProcess();
			// The first back on the gender screen only warns with a toast; the second closes the
			// app.
			var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), server, "press positive", "tap DDPS2_AgreeButton", "link 0", "back", "back");
			Assert.Contains("* toast: Press back again to close.", screens[4]);
			Assert.StartsWith("== GenderActivity", screens[4]);
			Assert.StartsWith("== (app closed)", screens[5]);
		}
	}
}
