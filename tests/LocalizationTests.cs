/*
 * Checks the app's language tables and its query-string and type-name helpers in this process. The
 * static constructor loads the tables once before either localization test runs. CurrentLanguage
 * is static state shared with the other in-process tests, so LocalizationTests sits in the phone
 * collection, which keeps it from running alongside them; QueryStringTests touches no language and
 * stays outside it.
 */
using System.Linq;
using Melvibex.PCLController;
using PCLDoki;
using Xunit;

namespace Tests
{
	[Collection("phone")]
	public class LocalizationTests
	{
		static LocalizationTests()
		{
			// As DokiActivity.OnInitPCL loads them at start.
			PCLLocal.LoadTable(typeof(DokiController).Assembly);
		}

		[Fact]
		public void ShippedTablesAreTheSupportedLanguages()
		{
			Assert.Equal(new[] { "en", "ko" }, PCLLocal.SupportedLanguageList.OrderBy(l => l));
			Assert.Equal("English", PCLLocal.GetRawString("en", "DDPS2_CurrentLanguage"));
			Assert.Equal("한국어", PCLLocal.GetRawString("ko", "DDPS2_CurrentLanguage"));
		}

		[Fact]
		public void LanguageRulesAndLookups()
		{
			// A language is chosen by prefix; an unknown one keeps the current.
			PCLLocal.CurrentLanguage = "ko-KR";
			Assert.Equal("ko", PCLLocal.CurrentLanguage);
			PCLLocal.CurrentLanguage = "xx-YY";
			Assert.Equal("ko", PCLLocal.CurrentLanguage);
			Assert.Equal("확인", PCLLocal.GetString("ok"));

			// A key that ko lacks falls back to en; a key no table has comes back as it is.
			Assert.Equal("South Korea", DokiController.CountryName("ko_KR"));
			Assert.Equal("no_such_key", PCLLocal.GetString("no_such_key"));
			Assert.Equal("알 수 없음", DokiController.CountryName("xx_XX"));

			PCLLocal.CurrentLanguage = "en-US";
			Assert.Equal("en", PCLLocal.CurrentLanguage);
			Assert.Equal("5 min ago", PCLLocal.GetString("minsago_format", 5));
		}
	}

	public class QueryStringTests
	{
		[Fact]
		public void CaptchaAndGoogleRedirectsGiveTheirValue()
		{
			Assert.Equal("abc", PCLUtil.ParseQueryString("ddps2://captcha.php?r=abc", "r"));
			// Only the first '=' of a pair splits it, so the value 4/x=y keeps its own '='.
			Assert.Equal("4/x=y", PCLUtil.ParseQueryString("app:/oauth2redirect?state=1&code=4/x=y", "code"));
		}

		[Fact]
		public void AbsentOrEmptyValuesGiveNull()
		{
			Assert.Null(PCLUtil.ParseQueryString("ddps2://captcha.php", "r"));
			Assert.Null(PCLUtil.ParseQueryString("ddps2://captcha.php?r=", "r"));
			// Names match case-sensitively: R does not answer for r.
			Assert.Null(PCLUtil.ParseQueryString("ddps2://captcha.php?R=abc", "r"));
			Assert.Null(PCLUtil.ParseQueryString(null, "r"));
		}

		[Fact]
		public void TypeNamesLoadBackAsTheirTypeAlsoWhenGeneric()
		{
			Assert.Equal(typeof(DokiController), System.Type.GetType(PCLUtil.GetTypeName(typeof(DokiController))));
			Assert.Equal(typeof(System.Collections.Generic.List<int>), System.Type.GetType(PCLUtil.GetTypeName(typeof(System.Collections.Generic.List<int>))));
		}

		[Fact]
		public void PairsKeepOrderAndDuplicatesAndSkipBrokenOnes()
		{
			// Traced: a=1 is kept, the empty piece between && is skipped, b (no '=') is skipped,
			// a=2 is kept after the first a, =3 (empty name) is skipped, and c=x=y is kept with
			// the value x=y.
			var pairs = PCLUtil.ParseQueryString("a=1&&b&a=2&=3&c=x=y");
			Assert.Equal(new[] { "a=1", "a=2", "c=x=y" }, pairs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
