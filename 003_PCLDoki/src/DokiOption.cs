/*
 * Holds user preferences in static fields seeded from PCLSaver when the class is first used, with
 * setters that save the new value immediately. When nothing is saved, the Booleans default to true
 * and Gender to 1; TargetGender defaults to 0 and is written only when its value changes.
 * LastWriting lives only in memory. Language is re-read on every get and falls back to the device
 * language, while Locale is filled from DokiController.LocaleCode the first time it is needed and
 * then saved.
 */
using System;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class DokiOption {
		#region Target Gender
		private static Int32 targetGender = PCLSaver.LoadObject<Int32> (DokiKeyNames.OptionTargetGender, 0);
		public static Int32 TargetGender {
			get { return targetGender; }
			set {
				// Skipping the save when the value is unchanged avoids a storage write; the other
				// setters here always write.
				if (targetGender != value) {
					targetGender = value;
					PCLSaver.SaveObject (DokiKeyNames.OptionTargetGender, targetGender);
				}
			}
		}
		#endregion

		#region Last Writing
		private static String lastWriting = null;
		public static String LastWriting {
			get { return lastWriting; }
			set { lastWriting = value; }
		}
		#endregion

		#region Account
		public static Boolean HasLinkedAccount { get {
				// Whitespace-only text and the "[ny]" marker both count as no linked account.
				if (String.IsNullOrWhiteSpace (linkedAccount))
					return false;

				if (linkedAccount == "[ny]")
					return false;

				return true;
			} }

		/// <summary>
		/// Unlike HasLinkedAccount, this treats the "[ny]" marker as a value, so an account can be
		/// checked without being linked.
		/// </summary>
		public static Boolean AccountChecked { get { return !String.IsNullOrEmpty (linkedAccount); } }

		private static String linkedAccount = PCLSaver.LoadString (DokiKeyNames.OptionAccount);

		public static String LinkedAccount {
			get { return linkedAccount; }
			set {
				linkedAccount = value;
				PCLSaver.SaveString (DokiKeyNames.OptionAccount, linkedAccount);
			}
		}
		#endregion

		#region Language
		public static String Language { get {
				String language = PCLSaver.LoadString (DokiKeyNames.OptionLanguage);
				if (!String.IsNullOrEmpty (language))
					return language;

				return PCLDevice.GetLanguage();
			}

			set {
				// Saving an empty value makes the getter fall back to the device language again.
				PCLSaver.SaveString (DokiKeyNames.OptionLanguage, value);
			}
		}
		#endregion

		#region Locale
		private static String locale = PCLSaver.LoadString (DokiKeyNames.OptionLocale);

		public static String Locale {
			get {
				if (String.IsNullOrEmpty (locale)) {
					// Once the derived locale is saved, later changes to DokiController.LocaleCode
					// no longer affect this option.
					locale = DokiController.LocaleCode;
					PCLSaver.SaveString (DokiKeyNames.OptionLocale, locale);
				}
				return locale;
			}

			set {
				// Setting null or an empty string makes the next get derive and save a fresh
				// locale.
				locale = value;
				PCLSaver.SaveString (DokiKeyNames.OptionLocale, locale);
			}
		}
		#endregion

		#region Swipe
		private static Boolean swipe = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionSwipe, true);
		public static Boolean Swipe {
			get { return swipe; }
			set {
				swipe = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionSwipe, value);
			}
		}
		#endregion

		#region Pagebar
		private static Boolean pagebar = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionPagebar, true);
		public static Boolean Pagebar {
			get { return pagebar; }
			set {
				pagebar = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionPagebar, value);
			}
		}
		#endregion

		#region Sound
		private static Boolean sound = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionSound, true);
		public static Boolean Sound {
			get { return sound; }
			set {
				sound = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionSound, value);
			}
		}
		#endregion

		#region Vibrate
		private static Boolean vibrate = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionVibrate, true);
		public static Boolean Vibrate {
			get { return vibrate; }
			set {
				vibrate = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionVibrate, value);
			}
		}
		#endregion

		#region Filter
		private static Boolean filter = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionFilter, true);
		public static Boolean Filter {
			get { return filter; }
			set {
				filter = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionFilter, value);
			}
		}
		#endregion

		#region Gender
		private static Int32 gender = PCLSaver.LoadObject<Int32> (DokiKeyNames.OptionGender, 1);
		public static Int32 Gender {
			get { return gender; }
			set {
				gender = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionGender, value);
			}
		}
		#endregion

		#region Simple Time
		private static Boolean simpleTime = PCLSaver.LoadObject<Boolean> (DokiKeyNames.OptionTime, true);
		public static Boolean SimpleTime {
			get { return simpleTime; }
			set {
				simpleTime = value;
				PCLSaver.SaveObject (DokiKeyNames.OptionTime, value);
			}
		}
		#endregion
	}
}
