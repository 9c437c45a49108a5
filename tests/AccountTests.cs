using Android.App;
using Android.Content;
using AndroidVersion;
using Phone;
using Xunit;
using static Tests.PhoneProcess;

namespace Tests
{
	/// <summary>Linking an account and logging in with Facebook or Google, through the sign-in stand-ins.</summary>
	public class AccountTests
	{
		static readonly (string, string)[] Names = { ("SERVER_FACEBOOK_NAME", "Kim Face"), ("SERVER_GOOGLE_NAME", "Lee Goo") };

		/// <summary>
		/// Login differs from SignUp only in its last tap; the choose command after it picks the
		/// sign-in, 0 for Facebook and 1 for Google, as the assertions show.
		/// </summary>
		static readonly string[] Login = { "press positive", "tap DDPS2_AgreeButton", "link 0", "tap MaleClicked", "tap DDPS2_Login" };

		[Fact]
		public void LinkingOpensTheSignInPageAndTheRowShowsTheAccountAskingBeforeItReplacesOne()
		{
			using var server = new ServerProcess(Names);
			// With screen 0 before any command and one screen per command, index 6 follows the
			// settings tap, 8 the Facebook choice, 10 the second link attempt and 11 the
			// confirmation.
			var screens = Run(NewDataDir(), server, SignUp.Then("tap DDPS2_Setting", "item 18", "choose 0", "item 18", "choose 1", "press positive"));
			Assert.Contains("DDPS2_SubText TextView \"Not linked\"", screens[6]);
			Assert.Contains("* browser: https://www.facebook.com/dialog/oauth?", screens[8]);
			Assert.Contains("DDPS2_SubText TextView \"Kim Face\"", screens[8]);
			Assert.Contains("message: Another account is linked already. Link this one instead?", screens[10]);
			Assert.Contains("* browser: https://accounts.google.com/o/oauth2/v2/auth?", screens[11]);
			Assert.Contains("DDPS2_SubText TextView \"Lee Goo\"", screens[11]);
			// The Facebook link was replaced by the Google one above, so a Facebook login on a new
			// phone finds no user.
			Assert.Contains("message: No account is linked to that login.", Run(NewDataDir(), server, Login.Then("choose 0"))[6]);
		}

		[Fact]
		public void LoginRestoresTheLinkedUserAndRefusesAnUnlinkedAccount()
		{
			using var server = new ServerProcess(Names);
			var linked = NewDataDir();
			Run(linked, server, SignUpFemale.Then("tap DDPS2_Setting", "item 18", "choose 1"));
			Run(NewDataDir(), server, SignUp.Then(Write("Waiting for you")));
			var restored = Run(NewDataDir(), server, Login.Then("choose 1", "tap DDPS2_Setting", "back", "tap DDPS2_MainMenu_ReadPost"));
			Assert.StartsWith("== MainActivity", restored[6]);
			Assert.Contains("DDPS2_SubText TextView \"Lee Goo\"", restored[7]);
			Assert.Contains("contentView TextView \"Waiting for you\"", restored[9]);
			// Only Google was linked in this test, so the Facebook login is refused.
			var refused = Run(NewDataDir(), server, Login.Then("choose 0"));
			Assert.Contains("message: No account is linked to that login.", refused[6]);
		}

		[Fact]
		public void ABannedUsersLoginIsRefused()
		{
			// A single report is enough to ban here, so the one report below bans the writer.
			using var server = new ServerProcess(("SERVER_REPORTS_TO_BAN", "1"), ("SERVER_FACEBOOK_NAME", "Kim Face"));
			var reader = NewDataDir();
			Run(reader, server, SignUpFemale);
			Run(NewDataDir(), server, SignUp.Then("tap DDPS2_Setting", "item 18", "choose 0", "back", Write("Report me please")));
			Run(reader, server, "tap DDPS2_MainMenu_ReadPost", "tap ReportButtonClicked", "press positive");
			Assert.Contains("message: This account was banned for reports from other users.", Run(NewDataDir(), server, Login.Then("choose 0"))[6]);
		}

		/// <summary>A caller of the OAuth screen, as a sign-in flow would start it for its result.</summary>
		public class OAuthCaller : Activity
		{
			public static string Result;

			protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) => Result = resultCode + " " + data?.GetStringExtra("callback");
		}

		[Collection("phone")]
		public class OAuthTests
		{
			[Fact]
			public void TheOAuthScreenReturnsTheFirstNavigationThatContainsTheCallback()
			{
				ActivityTests.Open(typeof(OAuthCaller));
				UiLoop.Invoke(() =>
				{
					var intent = new Intent(Application.Context, typeof(OAuthActivity));
					intent.PutExtra("url", "https://accounts.example/auth?redirect_uri=app:/callback");
					intent.PutExtra("callback", "app:/callback");
					ActivityManager.Top.StartActivityForResult(intent, 7);
				});
				UiLoop.WaitIdle();
				Assert.StartsWith("== OAuthActivity", Screen.Print());
				var screen = Screen.Run("web app:/callback?code=42");
				Assert.StartsWith("== OAuthCaller", screen);
				Assert.Equal("Ok app:/callback?code=42", OAuthCaller.Result);
			}
		}
	}
}
