/*
 * Drives whole user flows over a running server with several phone data directories: writing with
 * length and gender checks, captcha and ad limits, reading and paging, replies with photos,
 * copy/share/translate, and delete/report with bans. Each Run launches the app on one data
 * directory, plays the steps and returns the screens. Index 0 is the launch and index n the screen
 * after step n, so assertions pick screens by counting steps. SignUp takes five steps and Write
 * three, which is why a postcard's result first shows at index 8. Server behaviour is set with
 * name-value pairs such as SERVER_CAPTCHA_AFTER.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;
using static Tests.PhoneProcess;

namespace Tests
{
	/// <summary>Writing, reading, replying, pictures, copy/share/translate, deleting and reporting, on two or more phones.</summary>
	public class PostcardTests
	{
		[Fact]
		public void WriteChecksTheLengthKeepsTheDraftAndReachesAMatchingReader()
		{
			using var server = new ServerProcess();
			// Three phones: a female reader, a phone signed up with plain SignUp that must not get
			// the postcard, and the writer.
			string reader = NewDataDir(), writer = NewDataDir(), other = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(other, server, SignUp);
			// Steps 6-8 write "Hi", which is refused as too short. After the positive press the
			// text is typed, sent to women and confirmed at 12. The draft typed on the local
			// screen and left with back must be there again when the world screen opens at 17.
			var screens = Run(writer, server, SignUp.Then(Write("Hi"), "press positive",
				"type input Only for women readers", "tap ToFemaleButtonClicked", "tap SendButtonClicked", "press positive",
				"tap DDPS2_MainMenu_SendLocal", "type input A draft to keep", "back", "tap DDPS2_MainMenu_SendWorld"));
			Assert.Contains("message: Please write a little more.", screens[8]);
			Assert.Contains("message: Your postcard was sent.", screens[12]);
			Assert.Contains("* sound: send", screens[12]);
			Assert.Contains("input EditText \"A draft to keep\"", screens[17]);
			// Screen 1 is the reader's read screen after one tap from the main menu.
			Assert.Contains("contentView TextView \"Only for women readers\"", Run(reader, server, "tap DDPS2_MainMenu_ReadPost")[1]);
			Assert.Contains("DDPS2_EmptyText", Run(other, server, "tap DDPS2_MainMenu_ReadPost")[1]);
		}

		[Fact]
		public void PastTheCaptchaThresholdTheCaptchaOpensAndThenSendingWorks()
		{
			// With a threshold of 1, the first postcard goes through and the second opens the
			// captcha at step 12. Passing it with link 0 returns to WriteActivity, where sending
			// now works.
			using var server = new ServerProcess(("SERVER_CAPTCHA_AFTER", "1"));
			Run(NewDataDir(), server, SignUpFemale);
			var screens = Run(NewDataDir(), server, SignUp.Then(Write("The first postcard"), "press positive",
				Write("One more postcard"), "link 0", "tap SendButtonClicked"));
			Assert.StartsWith("== CaptchaActivity", screens[12]);
			Assert.StartsWith("== WriteActivity", screens[13]);
			Assert.Contains("message: Your postcard was sent.", screens[14]);
		}

		[Fact]
		public void TheInterstitialShowsOnlyWhenItsCounterAndCooldownAllow()
		{
			using var server = new ServerProcess();
			Run(NewDataDir(), server, SignUpFemale);
			var writer = NewDataDir();
			var send = Write("A postcard to pay for").Then("press positive");
			// The first send on a fresh phone shows no interstitial.
			Assert.DoesNotContain("interstitial", string.Join("", Run(writer, server, SignUp.Then(send))));
			// Rewrites the writer's saved preferences, setting the counter to 3 and the last-shown
			// time to 31 minutes ago. Both are stored as JSON text, the time with its own quotes
			// inside the string.
			var prefs = JsonNode.Parse(File.ReadAllText(Preferences(writer)));
			prefs["DokiKeyNames.AdCounter2"] = "3";
			prefs["DokiKeyNames.AdTimer2"] = "\"" + DateTimeOffset.Now.AddMinutes(-31).ToString("o") + "\"";
			File.WriteAllText(Preferences(writer), prefs.ToJsonString());
			// With those values the next send shows the ad, and the send right after it does not.
			Assert.Contains("* ad: interstitial shown", string.Join("", Run(writer, server, send)));
			Assert.DoesNotContain("interstitial", string.Join("", Run(writer, server, send)));
		}

		[Fact]
		public void ReadShowsEachMessageAndPagesByTheBarSwipeAndPositionButton()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			// RunIn sets the phone's locale. The Korean writer's postcard is expected first, with
			// a Korean flag, male icon and country, and the English one second.
			RunIn("en-US", reader, server, SignUpFemale);
			RunIn("ko-KR", NewDataDir(), server, SignUp.Then(WriteToWomen("첫 번째 엽서입니다")));
			RunIn("en-US", NewDataDir(), server, SignUp.Then(WriteToWomen("The second postcard")));
			// Screens 1-7 are read, next, previous, swipe left, swipe right, next and position
			// button. The swipes move like the buttons, and the position button at 7 is back at
			// 1/2.
			var screens = RunIn("en-US", reader, server, "tap DDPS2_MainMenu_ReadPost", "tap NextPageButtonClicked", "tap PrevPageButtonClicked", "swipe left", "swipe right", "tap NextPageButtonClicked", "tap PageButtonClicked");
			Assert.Contains("flagView ImageView [flag_ko_kr]", screens[1]);
			Assert.Contains("genderView ImageView [icon_male]", screens[1]);
			Assert.Contains("fromView TextView \"South Korea\"", screens[1]);
			Assert.Contains("dateView TextView \"moments ago\"", screens[1]);
			Assert.Contains("position_view TextView \"1/2\"", screens[1]);
			Assert.Contains("contentView TextView \"The second postcard\"", screens[2]);
			Assert.Contains("fromView TextView \"United States\"", screens[2]);
			Assert.Contains("position_view TextView \"2/2\"", screens[2]);
			Assert.Contains("position_view TextView \"1/2\"", screens[3]);
			Assert.Contains("position_view TextView \"2/2\"", screens[4]);
			Assert.Contains("position_view TextView \"1/2\"", screens[5]);
			Assert.Contains("position_view TextView \"1/2\"", screens[7]);
		}

		[Fact]
		public void ReplyNeedsTextAndAPhotoNeedsALongerThread()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(NewDataDir(), server, SignUp.Then(Write("Write back to me")));
			// An empty reply is refused at screen 3. After dismissing it, the photo button on a
			// one-postcard thread is refused at 5.
			var screens = Run(reader, server, "tap DDPS2_MainMenu_ReadPost", "tap ReplyButtonClicked", "tap SendButtonClicked", "press positive", "tap DDPS2_PhotoButton");
			Assert.Contains("message: Please write something.", screens[3]);
			Assert.Contains("message: You can send a photo once a conversation has 6 postcards.", screens[5]);
		}

		[Fact]
		public void ALongThreadTakesAPhotoTheOtherSideSeesAndSavesAndPullLoadsItsOlderMessages()
		{
			// With a threshold of 20, the dozen postcards this test sends stay below it.
			using var server = new ServerProcess(("SERVER_CAPTCHA_AFTER", "20"));
			string first = NewDataDir(), second = NewDataDir();
			Run(first, server, SignUpFemale);
			Run(second, server, SignUp.Then(Write("Message 1")));
			// Even n replies from the first phone and odd n from the second, so messages 1-6
			// alternate and the thread reaches the six postcards a photo needs.
			for (int n = 2; n <= 6; n++) Run(n % 2 == 0 ? first : second, server, Reply("Message " + n));

			var photo = Path.Combine(NewDataDir(), "camera.jpg");
			// A 3000x2000 landscape picture tagged with EXIF orientation 6, a quarter turn for
			// display, plus a camera model tag; the saved-file checks below expect both handled.
			using (var image = new Image<Rgba32>(3000, 2000))
			{
				image.Metadata.ExifProfile = new ExifProfile();
				image.Metadata.ExifProfile.SetValue(ExifTag.Orientation, (ushort)6);
				image.Metadata.ExifProfile.SetValue(ExifTag.Model, "Stand-in camera");
				image.SaveAsJpeg(photo);
			}
			var notAPicture = Path.Combine(NewDataDir(), "broken.jpg");
			File.WriteAllText(notAPicture, "not a picture");
			// Three steps: open the photo button's menu, choose item 1 (the gallery) and pick the
			// file.
			string[] pick(string file) => new[] { "tap DDPS2_PhotoButton", "choose 1", "pick " + file };
			// Screens: 3 the menu, 5 the photo attached, 6 removed by X, 9 attached again, 12 the
			// broken file's error, 16 a photo once more, 17 the text and 18 sent.
			var replied = Run(second, server, new[] { "tap DDPS2_MainMenu_ReadPost", "tap ReplyButtonClicked" }.Then(pick(photo),
				"tap XButtonClicked", pick(photo), pick(notAPicture), "press positive",
				pick(photo), "type input Message 7 with a photo", "tap SendButtonClicked"));
			Assert.Contains("item 1: Choose from gallery", replied[3]);
			Assert.Contains("photoView ImageView [bitmap", replied[5]);
			Assert.DoesNotContain("photoView", replied[6]);
			// A picture that fails takes the earlier photo off the screen too: it would not be sent.
			Assert.Contains("photoView ImageView [bitmap", replied[9]);
			Assert.Contains("message: The picture could not be loaded.", replied[12]);
			Assert.DoesNotContain("photoView", replied[12]);
			Assert.Contains("message: Your postcard was sent.", replied[18]);

			// The row's picture loads lazily, in the background.
			var seen = Run(first, server, "tap DDPS2_MainMenu_ReadPost", "wait 3", "tap pictureView 6", "longtap photoView", "choose 0");
			Assert.Contains("pictureView SizableImageView [bitmap 500x500]", seen[2]);
			Assert.StartsWith("== PhotoActivity", seen[3]);
			Assert.Contains("item 0: Save photo", seen[4]);
			Assert.Contains("* toast: The photo was saved.", seen[5]);
			var saved = Image.Identify(Directory.GetFiles(Path.Combine(first, "Pictures")).Single());
			// The saved file must be upright. That means turned to portrait and scaled below the
			// 3000-pixel source. Orientation must be reset to 1 so viewers do not turn it again.
			// The model tag must be kept, and the EXIF width and length must match the pixels.
			Assert.True(saved.Height > saved.Width && saved.Width >= 650 && saved.Height < 3000, $"{saved.Width}x{saved.Height}");
			Assert.Equal((ushort)1, saved.Metadata.ExifProfile.GetValue(ExifTag.Orientation).Value);
			Assert.Equal("Stand-in camera", saved.Metadata.ExifProfile.GetValue(ExifTag.Model).Value);
			Assert.Equal((uint)saved.Width, (uint)saved.Metadata.ExifProfile.GetValue(ExifTag.ImageWidth).Value);
			Assert.Equal((uint)saved.Height, (uint)saved.Metadata.ExifProfile.GetValue(ExifTag.ImageLength).Value);

			// Messages 8-12 grow the thread to twelve postcards.
			for (int n = 8; n <= 12; n++) Run(n % 2 == 0 ? first : second, server, Reply("Message " + n));
			// Settings item 13 clears the cache. The read screen at 5 then holds Message 3 but not
			// Message 1, and a pull at 6 loads the older ones.
			var pulled = Run(second, server, "tap DDPS2_Setting", "item 13", "press positive", "back", "tap DDPS2_MainMenu_ReadPost", "pull");
			Assert.DoesNotContain("\"Message 1\"", pulled[5]);
			Assert.Contains("\"Message 3\"", pulled[5]);
			Assert.Contains("\"Message 1\"", pulled[6]);
		}

		[Fact]
		public void CopyShareAndTranslateACell()
		{
			using var server = new ServerProcess();
			var reader = NewDataDir();
			RunIn("en-US", reader, server, SignUpFemale);
			Run(NewDataDir(), server, SignUp.Then(Write("Salt & pepper <3")));
			// Screens: 2 copy, 3 share, 4 translate, 5 the translated text with its [en] tag after
			// waiting, and 6 the original again after a second translate tap.
			var screens = RunIn("en-US", reader, server, "tap DDPS2_MainMenu_ReadPost", "tap SBC_CopyButtonClicked 0", "tap SBC_ShareButtonClicked 0", "tap SBC_TranslateButtonClicked 0", "wait 2", "tap SBC_TranslateButtonClicked 0");
			Assert.Contains("* clipboard: Salt & pepper <3", screens[2]);
			Assert.Contains("* toast: Copied to the clipboard.", screens[2]);
			Assert.Contains("* share sheet: android.intent.action.CHOOSER android.intent.extra.INTENT={android.intent.action.SEND image/", screens[3]);
			Assert.Contains("contentView TextView \"[en] Salt & pepper <3\"", screens[5]);
			Assert.Contains("contentView TextView \"Salt & pepper <3\"", screens[6]);
		}

		[Fact]
		public void DeleteAndReportAskToConfirmAndReportsBanTheWriter()
		{
			// A single report is enough to ban the writer.
			using var server = new ServerProcess(("SERVER_REPORTS_TO_BAN", "1"));
			string reader = NewDataDir(), writer = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(writer, server, SignUp.Then(Write("Delete me"), "press positive",
				Write("Report me"), "press positive"));
			// Screens: 2 the delete confirmation, 3 deleted with the next postcard shown, 4 the
			// report confirmation, 5 the reported postcard gone and the box empty.
			var screens = Run(reader, server, "tap DDPS2_MainMenu_ReadPost", "tap DeleteButtonClicked", "press positive", "tap ReportButtonClicked", "press positive");
			Assert.Contains("message: Delete this postcard?", screens[2]);
			Assert.Contains("* sound: delete", screens[3]);
			Assert.Contains("contentView TextView \"Report me\"", screens[3]);
			Assert.Contains("message: Report this postcard?", screens[4]);
			Assert.Contains("DDPS2_EmptyText", screens[5]);
			Assert.Contains("message: Your account was banned for reports from other users.", Run(writer, server)[0]);

			// The banned writer's phone loses its app data and signs up again: the ban shows, and it stays
			Directory.Delete(Path.Combine(writer, "shared_prefs"), true);
			Directory.Delete(Path.Combine(writer, "files"), true);
			// With app data gone, SignUp runs again. At step 5 the ban message takes the main
			// menu's place, and after OK the phone is on NewOrLoginActivity.
			var again = Run(writer, server, SignUp.Then("press positive"));
			Assert.Contains("message: This account was banned for reports from other users.", again[5]);
			Assert.StartsWith("== NewOrLoginActivity", again[6]);
		}
	}
}
