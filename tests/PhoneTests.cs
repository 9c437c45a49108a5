/*
 * Tests the app's Android classes inside the test run: a launch with no server, activities opened
 * by explicit intents, message boxes asked while their screen is covered, preferences kept across
 * a second device setup, and the crypto, numeric sort, file copy and thumbnail helpers.
 * ActivityTests shares one data directory and one Device setup, made in its static constructor.
 * The "phone" collection therefore keeps those tests out of parallel runs. Screens are printed
 * only after UiLoop.WaitIdle, so each check sees the result once queued UI work has run.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidVersion;
using Melvibex.PCLController;
using Phone;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace Tests
{
	public class LaunchTests
	{
		[Fact]
		public void WithNoServerTheLoadingScreenShowsErrorConnectAndOkClosesTheApp()
		{
			// Index 0 is the launch screen and index n the screen after the n-th step. With no
			// server the connect error shows at launch, OK closes the app, and the last entry
			// carries the HttpRequestException text.
			var screens = PhoneProcess.Run(PhoneProcess.NewDataDir(), null, "press positive");
			Assert.StartsWith("== LoadingActivity", screens[0]);
			Assert.Contains("message: Cannot connect to the server.", screens[0]);
			Assert.StartsWith("== (app closed)", screens[1]);
			Assert.Contains("102: System.Net.Http.HttpRequestException", screens[^1]);
		}
	}

	/// <summary>
	/// Every ActivityTests test drives the same Device set up on this process, so this collection
	/// runs its tests one at a time and apart from other collections.
	/// </summary>
	[CollectionDefinition("phone", DisableParallelization = true)]
	public class PhoneCollection { }

	/// <summary>The app on this process's phone, each activity started from an explicit intent as Android does.</summary>
	[Collection("phone")]
	public class ActivityTests
	{
		/// <summary>
		/// One data directory serves the whole class; the restart test calls Device.Setup again on
		/// it to check that saved values come back.
		/// </summary>
		static readonly string dataDir = PhoneProcess.NewDataDir();

		/// <summary>
		/// Runs once before the first test, so every activity below starts on a device already set
		/// up.
		/// </summary>
		static ActivityTests()
		{
			Device.Setup(typeof(DokiActivity).Assembly, dataDir);
		}

		/// <summary>
		/// Starts the activity on the UI loop, then waits for the loop to go idle so creation and
		/// layout have run before the screen is printed. Without WaitIdle the print could still
		/// show the previous activity. Extras are added to the intent as string pairs.
		/// </summary>
		internal static string Open(Type type, params (string key, string value)[] extras)
		{
			UiLoop.Invoke(() =>
			{
				var intent = new Intent(Application.Context, type);
				foreach (var (key, value) in extras) intent.PutExtra(key, value);
				ActivityManager.Start(intent, null, -1);
			});
			UiLoop.WaitIdle();
			return Screen.Print();
		}

		[Theory]
		[InlineData(typeof(AgreeActivity), "DDPS2_TermsOfUse TextView \"Terms of Use\"")]
		[InlineData(typeof(GenderActivity), "DDPS2_Female Button \"Female\"")]
		[InlineData(typeof(NewOrLoginActivity), "DDPS2_Login_Detail TextView \"Restore the account that you linked before.\"")]
		[InlineData(typeof(ContactActivity), "DDPS2_SendPost Button \"Send\"")]
		[InlineData(typeof(WriteActivity), "DDPS2_SendPost Button \"Send\"")]
		[InlineData(typeof(LanguageActivity), "DDPS2_Text TextView \"한국어\"")]
		[InlineData(typeof(CountryActivity), "DDPS2_Text TextView \"South Korea\"")]
		[InlineData(typeof(CaptchaActivity), "screenTitle_text TextView \"Are you a person?\"")]
		public void EachActivityOpensWithItsLayoutAndTexts(Type activity, string line)
		{
			var screen = Open(activity);
			Assert.StartsWith("== " + activity.Name, screen);
			Assert.Contains(line, screen);
		}

		[Fact]
		public void MessagesAskedWhileAScreenIsCoveredAllShowWhenItComesBack()
		{
			Open(typeof(ContactActivity));
			// Keeps ContactActivity, which is on top now, so message boxes can be asked of it
			// after PhotoActivity covers it.
			var covered = (PCLControllerAndroidFragment)UiLoop.Invoke(() => ActivityManager.Top);
			Open(typeof(PhotoActivity));
			// Both boxes are asked while ContactActivity is covered. Their answers are read only
			// after the two positive presses, and OK then Yes show that both were held and
			// answered in order.
			var answers = UiLoop.Invoke(() => new[] { covered.ShowMessageBox("First"), covered.ShowMessageBox("Second", DialogButtons.YesNo) });
			// Finishing PhotoActivity brings ContactActivity back, and both pending messages must
			// appear on its screen.
			UiLoop.Invoke(() => ActivityManager.Top.Finish());
			UiLoop.WaitIdle();
			var screen = Screen.Print();
			Assert.Contains("message: First", screen);
			Assert.Contains("message: Second", screen);
			Screen.Run("press positive");
			Screen.Run("press positive");
			Assert.Equal(new[] { DialogResult.OK, DialogResult.Yes }, answers.Select(a => a.Result));
		}

		[Fact]
		public void SaverKeepsValuesAcrossAPhoneRestart()
		{
			new PCLSaverAndroid().SaveString("restart.key", "kept");
			// Setting the device up again over the same directory acts as a restart; a new saver
			// must then load the value from that directory.
			Device.Setup(typeof(DokiActivity).Assembly, dataDir);
			Assert.Equal("kept", new PCLSaverAndroid().LoadString("restart.key"));
		}
	}

	public class PlatformTests
	{
		readonly PCLCryptoAndroid crypto = new PCLCryptoAndroid();

		[Fact]
		public void CryptoRoundTripsAndRefusesAWrongKey()
		{
			var key = crypto.GenerateKey("password", 32);
			var cipher = crypto.Encrypt(new byte[] { 1, 2, 3 }, key);
			Assert.Equal(new byte[] { 1, 2, 3 }, crypto.Decrypt(new MemoryStream(cipher), key));
			Assert.Equal("héllo", crypto.Decrypt2(crypto.Encrypt2("héllo", key), key));
			var other = crypto.GenerateKey("other", 32);
			// A key made from another password must not give back the plaintext. Decrypt may
			// return null, and ?? turns that into an empty array so NotEqual still holds.
			Assert.NotEqual(new byte[] { 1, 2, 3 }, crypto.Decrypt(new MemoryStream(cipher), other) ?? Array.Empty<byte>());
			Assert.NotEqual("héllo", crypto.Decrypt2(crypto.Encrypt2("héllo", key), other));
		}

		[Fact]
		public void NumericSortOrdersNumbersByValue()
		{
			var util = new PCLUtilAndroid();
			var names = new[] { "a10", "a2", "a01", "a1", "b" }.ToList();
			// a01 and a1 share the value 1, and a01 comes first. b has no number and sorts after
			// all the a-names. An empty string sorts before any text and equals only itself.
			names.Sort(util.NumericSort);
			Assert.Equal(new[] { "a01", "a1", "a2", "a10", "b" }, names);
			Assert.True(util.NumericSort("", "a") < 0 && util.NumericSort("a", "") > 0 && util.NumericSort("", "") == 0);
		}

		[Fact]
		public async System.Threading.Tasks.Task CopyReplacesAFileOnlyOnceTheCopyIsWhole()
		{
			PCLFile.MakeReal(new PCLFileAndroid());
			var dir = PhoneProcess.NewDataDir();
			var dest = Path.Combine(dir, "dest.txt");
			File.WriteAllText(dest, "old");
			// Copying from a missing file with overwrite on must leave the existing destination
			// untouched.
			await new PCLFileAndroid().CopyAsync(Path.Combine(dir, "missing.txt"), dest, true);
			Assert.Equal("old", File.ReadAllText(dest));
			File.WriteAllText(Path.Combine(dir, "new.txt"), "new");
			await new PCLFileAndroid().CopyAsync(Path.Combine(dir, "new.txt"), dest, true);
			Assert.Equal("new", File.ReadAllText(dest));
		}

		[Fact]
		public void ThumbnailFitsWithinTheGivenSize()
		{
			var dir = PhoneProcess.NewDataDir();
			var original = Path.Combine(dir, "big.jpg");
			using (var image = new Image<Rgba32>(2000, 1000)) image.SaveAsJpeg(original);
			var thumbnail = Path.Combine(dir, "thumb.jpg");
			// Written over a larger older file, the thumbnail leaves none of its bytes.
			File.WriteAllBytes(thumbnail, new byte[1000000]);
			// Fitting 2000x1000 into 500x500 must keep each side at most 500, with the long side
			// at least 250, so a 2:1 picture ends near 500x250.
			Assert.True(new PCLImageAndroid().MakeThumbnail(original, thumbnail, 500, 500));
			// FF D9 is the JPEG end-of-image marker. Bytes left over from the older one-megabyte
			// file would put other bytes at the end.
			Assert.Equal(new byte[] { 0xFF, 0xD9 }, File.ReadAllBytes(thumbnail)[^2..]);
			var size = new PCLImageAndroid().GetImageSize(thumbnail);
			Assert.True(size.Width <= 500 && size.Height <= 500 && Math.Max(size.Width, size.Height) >= 250, $"{size.Width}x{size.Height}");
		}
	}
}
