/*
 * Checks the settings list and the features behind its rows, plus push messages and the ad banner,
 * each on a phone signed up against a fresh ServerProcess. After SignUp's five steps the settings
 * list is screen 6, so each following item N tap lands one index later. Some tests read the
 * phone's files, such as the preferences JSON, the message cache folder and the push token, to
 * check what the app stored.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Tests.PhoneProcess;

namespace Tests
{
	/// <summary>The settings screen (main menu → settings, a list whose rows `item N` taps), push notifications and ads.</summary>
	public class SettingsTests
	{
		/// <summary>
		/// Opens the settings list from the main menu.
		/// </summary>
		const string Settings = "tap DDPS2_Setting";

		[Fact]
		public void TheHeaderShowsTheVersionAndTheShareRateAndAppRowsLeaveTheApp()
		{
			using var server = new ServerProcess();
			// Screen 6 is the list header. Items 1, 2 and 21 share the app, open its store page
			// and open another app's store page.
			var screens = Run(NewDataDir(), server, SignUp.Then(Settings, "item 1", "item 2", "item 21"));
			Assert.Contains("DDPS2_Text TextView \"Anonymous Postcards 1.0 (1)\"", screens[6]);
			Assert.Contains("* share sheet: android.intent.action.CHOOSER android.intent.extra.INTENT={android.intent.action.SEND text/plain android.intent.extra.TEXT=Send anonymous postcards", screens[7]);
			Assert.Contains("* store: market://details?id=com.welrelio.dokidokipostbox", screens[8]);
			Assert.Contains("* store: market://details?id=com.melvibex.aircomix", screens[9]);
		}

		[Fact]
		public void ContactNeedsFiveCharactersAndThePrivacyPolicyClosesOnOk()
		{
			using var server = new ServerProcess();
			// Item 3 opens contact: a two-character text is refused at 9, a longer one is sent at
			// 12 and OK returns to the main menu at 13. Item 4 opens the terms screen with an OK
			// button, which goes back at 15.
			var screens = Run(NewDataDir(), server, SignUp.Then(Settings, "item 3", "type InputText Hi", "tap SendButtonClicked", "press positive",
				"type InputText Hello, a question", "tap SendButtonClicked", "press positive", "item 4", "tap DDPS2_AgreeButton"));
			Assert.Contains("message: Please write a little more.", screens[9]);
			Assert.Contains("message: Thank you. Your message was sent.", screens[12]);
			Assert.StartsWith("== MainActivity", screens[13]);
			Assert.StartsWith("== AgreeActivity", screens[14]);
			Assert.Contains("DDPS2_AgreeButton Button \"OK\"", screens[14]);
			Assert.StartsWith("== MainActivity", screens[15]);
		}

		[Fact]
		public void SoundAndVibrateFollowTheirCheckboxesAndPlayWhenTurnedOn()
		{
			using var server = new ServerProcess();
			// Each row is tapped twice. The first tap turns it off with no sound or vibration; the
			// second turns it on and plays the click or vibrates at once.
			var screens = Run(NewDataDir(), server, SignUp.Then(Settings, "item 6", "item 6", "item 7", "item 7"));
			Assert.Contains("[checkbox_off]", screens[7]);
			Assert.DoesNotContain("* sound", screens[7]);
			Assert.Contains("* sound: click", screens[8]);
			Assert.DoesNotContain("* vibrate", screens[9]);
			Assert.Contains("* vibrate", screens[10]);
		}

		[Fact]
		public void GenderAndCountryChangeOnTheServerAndTheirRowsFollow()
		{
			using var server = new ServerProcess();
			var phone = NewDataDir();
			// Screens: 6 settings showing female, 8 after choosing male, 9 the country list at row
			// 171 with Japan, 10 settings with Korea after item 0.
			var screens = Run(phone, server, SignUpFemale.Then(Settings, "item 9", "tap MaleClicked", "item 10", "item 0"));
			Assert.Contains("DDPS2_Image ImageView [option_female]", screens[6]);
			Assert.Contains("DDPS2_Image ImageView [option_male]", screens[8]);
			Assert.Contains("row 171", screens[9]);
			Assert.Contains("DDPS2_Image ImageView [flag_ja_jp]", screens[9]);
			Assert.Contains("DDPS2_Text TextView \"Japan\"", screens[9]);
			Assert.Contains("DDPS2_Image ImageView [flag_ko_kr]", screens[10]);
			// A Korean woman's local postcard to men must now reach this phone, showing the server
			// took the new gender and country.
			RunIn("ko-KR", NewDataDir(), server, SignUpFemale.Then("tap DDPS2_MainMenu_SendLocal", "type input For men in Korea", "tap ToMaleButtonClicked", "tap SendButtonClicked"));
			Assert.Contains("contentView TextView \"For men in Korea\"", Run(phone, server, "tap DDPS2_MainMenu_ReadPost")[1]);
		}

		[Fact]
		public void AnotherLanguageAsksToConfirmClosesTheAppAndSpeaksOnRelaunch()
		{
			using var server = new ServerProcess();
			var phone = NewDataDir();
			// Item 11 lists English and Korean, item 1 asks before closing, and after OK the app
			// is closed at 9.
			var screens = Run(phone, server, SignUp.Then(Settings, "item 11", "item 1", "press positive"));
			Assert.Contains("DDPS2_Text TextView \"English\"", screens[7]);
			Assert.Contains("DDPS2_Text TextView \"한국어\"", screens[7]);
			Assert.Contains("message: The app will close to change the language. Go on?", screens[8]);
			Assert.StartsWith("== (app closed)", screens[9]);
			// On relaunch the main menu speaks Korean.
			Assert.Contains("DDPS2_MainMenu_SendWorld Button \"세계로 보내기\"", Run(phone, server)[0]);
		}

		[Fact]
		public void TimeFlipsTheSubtitleAndThreadDatesFollow()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(NewDataDir(), server, SignUp.Then(Write("What time is it?")));
			// Starting from settings, screen 1 shows a relative subtitle and item 12 switches it
			// to a date and time at 2. The thread's date at 4 then shows a clock time instead of
			// moments ago.
			var screens = Run(reader, server, Settings, "item 12", "back", "tap DDPS2_MainMenu_ReadPost");
			Assert.Contains("DDPS2_SubText TextView \"5 min ago\"", screens[1]);
			Assert.Matches("DDPS2_SubText TextView \"\\d{4}/\\d\\d/\\d\\d \\d\\d:\\d\\d\"", screens[2]);
			Assert.DoesNotContain("moments ago", screens[4]);
			Assert.Matches("dateView TextView \"[^\"]*\\d\\d:\\d\\d", screens[4]);
		}

		[Fact]
		public void ClearCacheAsksAndEmptiesTheCachedMessages()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(NewDataDir(), server, SignUp.Then(Write("Cache me")));
			Run(reader, server, "tap DDPS2_MainMenu_ReadPost");
			// Read postcards are kept as files here; the test needs at least one before clearing.
			var messages = Path.Combine(reader, "files", "MessagePool");
			Assert.NotEmpty(Directory.GetFiles(messages));
			var screens = Run(reader, server, Settings, "item 13", "press positive");
			Assert.Contains("message: Clear the postcards and pictures kept on this phone?", screens[2]);
			Assert.Empty(Directory.GetFiles(messages));
		}

		[Fact]
		public void SwipeAndPageBarOptionsChangeTheReadScreen()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			foreach (var text in new[] { "Page one", "Page two" })
			{
				Run(NewDataDir(), server, SignUp.Then("tap DDPS2_MainMenu_SendWorld", "type input " + text, "tap ToFemaleButtonClicked", "tap SendButtonClicked"));
			}
			// With items 15 and 16 toggled, the read screen loses its page bar and shows the
			// position in its title. A left swipe then shows Page one, the first postcard sent,
			// where in the default read test a left swipe went from 1/2 to 2/2.
			var screens = Run(reader, server, Settings, "item 15", "item 16", "back", "tap DDPS2_MainMenu_ReadPost", "swipe left");
			Assert.DoesNotContain("pagebar", screens[5]);
			Assert.Contains("screenTitle_text TextView \"Postbox (1/2)\"", screens[5]);
			Assert.Contains("contentView TextView \"Page one\"", screens[6]);
		}

		[Fact]
		public void DeletingTheAccountAsksTwiceClosesTheAppAndStartsOverAtTheTerms()
		{
			using var server = new ServerProcess();
			var phone = NewDataDir();
			// Two confirmations at 7 and 8 close the app, and the next launch starts at the terms.
			var screens = Run(phone, server, SignUp.Then(Settings, "item 19", "press positive", "press positive"));
			Assert.Contains("message: Delete your account?", screens[7]);
			Assert.Contains("message: This cannot be undone. Are you sure?", screens[8]);
			Assert.StartsWith("== (app closed)", screens[9]);
			Assert.StartsWith("== AgreeActivity", Run(phone, server)[0]);
		}

		[Fact]
		public void APushNotifiesAndTheMainMenuAndEmptyReadScreenFetchTheNewPostcard()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			// PhoneSession keeps one app running across Do calls, so pushes arrive in the open
			// app. Quit returns its screens, index n being after the n-th Do.
			var phone = new PhoneSession(reader, server);
			Run(NewDataDir(), server, SignUp.Then(Write("You have mail")));
			phone.Do("push");
			phone.Do("tap DDPS2_MainMenu_ReadPost");
			// This postcard reaches the server while the reader's read screen stays open.
			Run(NewDataDir(), server, SignUp.Then(WriteToWomen("More mail")));
			phone.Do("tap DeleteButtonClicked");
			phone.Do("press positive");
			// Screens: 1 the push with notification, sound, vibration, toast and badge; 4 empty
			// after deleting; 5 the second push fetching More mail into the empty read screen. The
			// last push delivers a new token.
			phone.Do("push");
			phone.Do("push token");
			var screens = phone.Quit();
			Assert.Contains("* notification on DokiKeyNames.FCMDefaultChannel: A new postcard has arrived. sound push_pop vibrate", screens[1]);
			Assert.Contains("* sound: click", screens[1]);
			Assert.Contains("* vibrate", screens[1]);
			Assert.Contains("* toast: A new postcard has arrived.", screens[1]);
			Assert.Contains("DDPS2_Text3 TextView", screens[1]);
			Assert.Contains("DDPS2_EmptyText", screens[4]);
			Assert.Contains("contentView TextView \"More mail\"", screens[5]);
			var token = File.ReadAllText(Path.Combine(reader, "device", "fcm_token"));
			// The saved push id must be the token from the device folder with the [fcm] prefix, so
			// the new token was stored.
			Assert.Contains("\"DokiKeyNames.SavedPushId2\":\"[fcm]" + token + "\"", File.ReadAllText(Preferences(reader)));
		}

		[Fact]
		public void TheDefaultBannerShowsUntilTheAdLoadsAndOpensTheStore()
		{
			using var server = new ServerProcess();
			// Screen 5 is the main menu with the default banner image, and screen 6 is the store
			// opened by tapping it. During the 5-second wait the ad loads, and by screen 7 the
			// image is gone.
			var screens = Run(NewDataDir(), server, SignUp.Then("tap AirComixBannerClicked", "wait 5"));
			Assert.Contains("mainImage ImageView tag AirComixBannerClicked", screens[5]);
			Assert.Contains("* store: market://details?id=com.melvibex.aircomix", screens[6]);
			Assert.Contains("* ad: banner loaded", string.Join("", screens.Skip(6)));
			Assert.DoesNotContain("mainImage", screens[7]);
		}
	}
}
