/*
 * Request bodies that each change one account setting: the world and local toggles, the gender
 * number, and the locale string.
 */
using System;

namespace PCLDoki {
	public class ChangeWorldRequest : DokiRequest {
		public Boolean WorldOn;
	}

	public class ChangeLocalRequest : DokiRequest {
		public Boolean LocalOn;
	}

	public class ChangeGenderRequest : DokiRequest {
		public Int32 Gender;
	}

	public class ChangeLocaleRequest : DokiRequest {
		public String Locale;
	}
}
