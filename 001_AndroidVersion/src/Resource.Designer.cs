#pragma warning disable 1591

namespace AndroidVersion
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}

		public partial class Drawable
		{
			// aapt resource value: 0x7f070000
			public const int checkbox_off = 2131165184;

			// aapt resource value: 0x7f070001
			public const int checkbox_on = 2131165185;

			// aapt resource value: 0x7f070002
			public const int femaleHere = 2131165186;

			// aapt resource value: 0x7f070003
			public const int femaleThere = 2131165187;

			// aapt resource value: 0x7f070004
			public const int flag_kr = 2131165188;

			// aapt resource value: 0x7f070005
			public const int flag_other = 2131165189;

			// aapt resource value: 0x7f070006
			public const int globalDefault = 2131165190;

			// aapt resource value: 0x7f070007
			public const int globalOff = 2131165191;

			// aapt resource value: 0x7f070008
			public const int icon_alert = 2131165192;

			// aapt resource value: 0x7f070009
			public const int icon_female = 2131165193;

			// aapt resource value: 0x7f07000a
			public const int icon_male = 2131165194;

			// aapt resource value: 0x7f07000b
			public const int icon_small_dokiservice = 2131165195;

			// aapt resource value: 0x7f07000c
			public const int icon_unknown = 2131165196;

			// aapt resource value: 0x7f07000d
			public const int maleHere = 2131165197;

			// aapt resource value: 0x7f07000e
			public const int maleThere = 2131165198;

			// aapt resource value: 0x7f07000f
			public const int option_female = 2131165199;

			// aapt resource value: 0x7f070010
			public const int option_male = 2131165200;
		}

		public partial class Id
		{
			// aapt resource value: 0x7f080000
			public const int DDPS2_AgreeButton = 2131230720;

			// aapt resource value: 0x7f080001
			public const int DDPS2_Copy = 2131230721;

			// aapt resource value: 0x7f080002
			public const int DDPS2_Delete = 2131230722;

			// aapt resource value: 0x7f080003
			public const int DDPS2_EULA = 2131230723;

			// aapt resource value: 0x7f080004
			public const int DDPS2_EULA_Detail = 2131230724;

			// aapt resource value: 0x7f080005
			public const int DDPS2_EmptyText = 2131230725;

			// aapt resource value: 0x7f080006
			public const int DDPS2_Female = 2131230726;

			// aapt resource value: 0x7f080007
			public const int DDPS2_Image = 2131230727;

			// aapt resource value: 0x7f080008
			public const int DDPS2_Login = 2131230728;

			// aapt resource value: 0x7f080009
			public const int DDPS2_Login_Detail = 2131230729;

			// aapt resource value: 0x7f08000a
			public const int DDPS2_MainMenu_ReadPost = 2131230730;

			// aapt resource value: 0x7f08000b
			public const int DDPS2_MainMenu_SendLocal = 2131230731;

			// aapt resource value: 0x7f08000c
			public const int DDPS2_MainMenu_SendWorld = 2131230732;

			// aapt resource value: 0x7f08000d
			public const int DDPS2_Male = 2131230733;

			// aapt resource value: 0x7f08000e
			public const int DDPS2_PhotoButton = 2131230734;

			// aapt resource value: 0x7f08000f
			public const int DDPS2_Postbox = 2131230735;

			// aapt resource value: 0x7f080010
			public const int DDPS2_PrivacyPolicy = 2131230736;

			// aapt resource value: 0x7f080011
			public const int DDPS2_PrivacyPolicy_Detail = 2131230737;

			// aapt resource value: 0x7f080012
			public const int DDPS2_Reply = 2131230738;

			// aapt resource value: 0x7f080013
			public const int DDPS2_Report = 2131230739;

			// aapt resource value: 0x7f080014
			public const int DDPS2_SendPost = 2131230740;

			// aapt resource value: 0x7f080015
			public const int DDPS2_Share = 2131230741;

			// aapt resource value: 0x7f080016
			public const int DDPS2_Start = 2131230742;

			// aapt resource value: 0x7f080017
			public const int DDPS2_Start_Detail = 2131230743;

			// aapt resource value: 0x7f080018
			public const int DDPS2_SubText = 2131230744;

			// aapt resource value: 0x7f080019
			public const int DDPS2_TermsOfUse = 2131230745;

			// aapt resource value: 0x7f08001a
			public const int DDPS2_TermsOfUse_Detail = 2131230746;

			// aapt resource value: 0x7f08001b
			public const int DDPS2_Text = 2131230747;

			// aapt resource value: 0x7f08001c
			public const int DDPS2_Text2 = 2131230748;

			// aapt resource value: 0x7f08001d
			public const int DDPS2_Text3 = 2131230749;

			// aapt resource value: 0x7f08001e
			public const int DDPS2_Translate = 2131230750;

			// aapt resource value: 0x7f08001f
			public const int InputText = 2131230751;

			// aapt resource value: 0x7f080020
			public const int NavigationBar = 2131230752;

			// aapt resource value: 0x7f080021
			public const int XButton = 2131230753;

			// aapt resource value: 0x7f080022
			public const int bannerLayout = 2131230754;

			// aapt resource value: 0x7f080023
			public const int contentView = 2131230755;

			// aapt resource value: 0x7f080024
			public const int dateView = 2131230756;

			// aapt resource value: 0x7f080025
			public const int edittext_number_refresher = 2131230757;

			// aapt resource value: 0x7f080026
			public const int emptyView = 2131230758;

			// aapt resource value: 0x7f080027
			public const int flagView = 2131230759;

			// aapt resource value: 0x7f080028
			public const int fromView = 2131230760;

			// aapt resource value: 0x7f080029
			public const int genderView = 2131230761;

			// aapt resource value: 0x7f08002a
			public const int input = 2131230762;

			// aapt resource value: 0x7f08002b
			public const int leftButton = 2131230763;

			// aapt resource value: 0x7f08002c
			public const int leftButton_image = 2131230764;

			// aapt resource value: 0x7f08002d
			public const int listView = 2131230765;

			// aapt resource value: 0x7f08002e
			public const int mainImage = 2131230766;

			// aapt resource value: 0x7f08002f
			public const int menuFrame = 2131230767;

			// aapt resource value: 0x7f080030
			public const int navigationBar = 2131230768;

			// aapt resource value: 0x7f080031
			public const int pagebar = 2131230769;

			// aapt resource value: 0x7f080032
			public const int photoView = 2131230770;

			// aapt resource value: 0x7f080033
			public const int pictureView = 2131230771;

			// aapt resource value: 0x7f080034
			public const int position_view = 2131230772;

			// aapt resource value: 0x7f080035
			public const int rightButton = 2131230773;

			// aapt resource value: 0x7f080036
			public const int rightButton_image = 2131230774;

			// aapt resource value: 0x7f080037
			public const int screenTitle_text = 2131230775;

			// aapt resource value: 0x7f080038
			public const int toAnyButton = 2131230776;

			// aapt resource value: 0x7f080039
			public const int toFemaleButton = 2131230777;

			// aapt resource value: 0x7f08003a
			public const int toMaleButton = 2131230778;

			// aapt resource value: 0x7f08003b
			public const int webView = 2131230779;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7f0b0000
			public const int LanguageCell = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int LocaleCell = 2131427329;

			// aapt resource value: 0x7f0b0002
			public const int MainMenu = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int NavigationBar = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int OptionChecker = 2131427332;

			// aapt resource value: 0x7f0b0005
			public const int OptionHeader = 2131427333;

			// aapt resource value: 0x7f0b0006
			public const int PostFriendCell = 2131427334;

			// aapt resource value: 0x7f0b0007
			public const int PostMyCell = 2131427335;

			// aapt resource value: 0x7f0b0008
			public const int activity_main = 2131427336;

			// aapt resource value: 0x7f0b0009
			public const int activity_newOrLogin = 2131427337;

			// aapt resource value: 0x7f0b000a
			public const int activity_oauth = 2131427338;

			// aapt resource value: 0x7f0b000b
			public const int activity_photo = 2131427339;

			// aapt resource value: 0x7f0b000c
			public const int activity_reply = 2131427340;

			// aapt resource value: 0x7f0b000d
			public const int activity_write = 2131427341;

			// aapt resource value: 0x7f0b000e
			public const int agree = 2131427342;

			// aapt resource value: 0x7f0b000f
			public const int captcha = 2131427343;

			// aapt resource value: 0x7f0b0010
			public const int contact = 2131427344;

			// aapt resource value: 0x7f0b0011
			public const int country = 2131427345;

			// aapt resource value: 0x7f0b0012
			public const int gender = 2131427346;

			// aapt resource value: 0x7f0b0013
			public const int option_fragment = 2131427347;

			// aapt resource value: 0x7f0b0014
			public const int read_post_fragment = 2131427348;
		}

		public partial class Raw
		{
			// aapt resource value: 0x7f100000
			public const int click = 2131755008;

			// aapt resource value: 0x7f100001
			public const int delete = 2131755009;

			// aapt resource value: 0x7f100002
			public const int new_alarm = 2131755010;

			// aapt resource value: 0x7f100003
			public const int push_pop = 2131755011;

			// aapt resource value: 0x7f100004
			public const int send = 2131755012;
		}

		public partial class String
		{
			// aapt resource value: 0x7f110000
			public const int app_name = 2131820544;

			// aapt resource value: 0x7f110001
			public const int noti_word = 2131820545;
		}

		public partial class Style
		{
			// aapt resource value: 0x7f130000
			public const int Theme_Splash = 2131951616;

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}

		public partial class Styleable {
			private Styleable() {
			}
		}

		public partial class Xml {
			// aapt resource value: 0x7f120000
			public const int file_provider_path = 2131886080;

			// aapt resource value: 0x7f120001
			public const int image_share_filepaths = 2131886081;

			// aapt resource value: 0x7f120002
			public const int network_security_config = 2131886082;

			// aapt resource value: 0x7f120003
			public const int xamarin_essentials_fileprovider_file_paths = 2131886083;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
