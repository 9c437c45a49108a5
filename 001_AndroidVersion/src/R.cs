/*
 * Groups the app's string resource keys under R.String as compile-time constant strings.
 */
namespace AndroidVersion
{
	// String keys whose value is their own name: PCLLocal looks them up, and BindText also uses them as view ids.
	public static class R
	{
		/// <summary>
		/// Inside R this nested class hides System.String, so the simple name String there means
		/// this class, while the lowercase string keyword still means System.String.
		/// </summary>
		public static class String
		{
			public const string DDPS2_ChoosePhoto = "DDPS2_ChoosePhoto";
			public const string DDPS2_Login = "DDPS2_Login";
			public const string DDPS2_Login_Detail = "DDPS2_Login_Detail";
			public const string DDPS2_MainMenu_SendLocal = "DDPS2_MainMenu_SendLocal";
			public const string DDPS2_MainMenu_SendWorld = "DDPS2_MainMenu_SendWorld";
			public const string DDPS2_Option_AccountFacebook = "DDPS2_Option_AccountFacebook";
			public const string DDPS2_Option_AccountGoogle = "DDPS2_Option_AccountGoogle";
			public const string DDPS2_PhotoButton = "DDPS2_PhotoButton";
			public const string DDPS2_PhotoLimit = "DDPS2_PhotoLimit";
			public const string DDPS2_Reply = "DDPS2_Reply";
			public const string DDPS2_SendPost = "DDPS2_SendPost";
			public const string DDPS2_SentPostcard = "DDPS2_SentPostcard";
			public const string DDPS2_Start = "DDPS2_Start";
			public const string DDPS2_Start_Detail = "DDPS2_Start_Detail";
			public const string DDPS2_TakePhoto = "DDPS2_TakePhoto";
			public const string app_name = "app_name";
			public const string error_picture = "error_picture";
		}
	}
}
