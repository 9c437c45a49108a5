/*
 * Loads localized strings from embedded resources and looks them up by key. LoadTable(Assembly)
 * picks resources whose name has three dot-separated parts and ends in "strings", and keys each
 * table by the middle part. GetString looks in the current language first, then in "en", and
 * finally returns the key itself.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace Melvibex.PCLController
{
	public static class PCLLocal
	{
		static string currentLanguage = "en";

		static Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>> ();
		static List<string> supportedLanguageList;

		public static void LoadTable(Assembly assembly) {
			foreach (var name in assembly.GetManifestResourceNames()) {
				// "App.ko.strings" passes both checks and is stored under "ko".
				// "App.Res.ko.strings" has four parts and is skipped.
				if (!name.EndsWith ("strings")) {
					continue;
				}

				string[] words = name.Split ('.');
				if (words.Length != 3) {
					continue;
				}

				string language = words [1];
				if (String.IsNullOrWhiteSpace (language)) {
					continue;
				}

				using (var stream = assembly.GetManifestResourceStream (name)) {
					// The whole resource is read with one Read call into a buffer the size of the
					// stream, then decoded as UTF-8.
					byte[] content = new byte[stream.Length];
					stream.Read (content, 0, content.Length);
					string text = Encoding.UTF8.GetString (content, 0, content.Length);
					var one = LoadTable (language, text);
					// A resource that yields no entries gives null and is not registered, so it
					// adds no language.
					if (one != null) {
						table [language] = one;
					}
				}
			}
		}
			
		/// <summary>
		/// The setter keeps the first loaded language that the value starts with, so "ko-KR"
		/// selects "ko". A value matching no table leaves the language unchanged.
		/// </summary>
		public static string CurrentLanguage
		{
			get { return currentLanguage; }
			set { 
				foreach (var sup in table.Keys) {
					if (value.StartsWith (sup)) {
						currentLanguage = sup;
						break;
					}
				}
			}
		}

		public static int SupportedLanguageCount
		{
			get { return table.Count; }
		}

		/// <summary>
		/// The list is built on first read and then kept, so tables loaded later do not show up in
		/// it.
		/// </summary>
		public static List<string> SupportedLanguageList
		{
			get { 
				if (supportedLanguageList == null) {
					supportedLanguageList = new List<string> (table.Keys);
				}
				return supportedLanguageList;
			}
		}

		/// <summary>
		/// Expects the current language and "en" to be loaded. With args, the found value is passed
		/// through string.Format; a missing key is returned unformatted.
		/// </summary>
		public static string GetString(string key, params object[] args)
		{
			var one = table [currentLanguage];
			if (!one.ContainsKey(key)) {
				if (currentLanguage != "en") {
					one = table ["en"];
				}
			}

			if (!one.ContainsKey (key)) {
				return key;
			}

			string value = one [key];

			if (args.Length > 0) {
				return string.Format (value, args);
			}

			return value;
		}

		/// <summary>
		/// Unlike GetString, this has no fallback: an unknown language or key gives String.Empty.
		/// </summary>
		public static string GetRawString(string language, string key)
		{
			if (table.ContainsKey (language)) {
				if (table [language].ContainsKey (key)) {
					return table [language] [key];
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// Parses lines of the form "key" = "value"; the first character of the text is always
		/// dropped. For "OK" = "Yes"; the split gives "OK and Yes";, so the key becomes OK and the
		/// value Yes. A value without "; keeps taking the following lines until one supplies it.
		/// </summary>
		static Dictionary<string, string> LoadTable(string language, string res) {
			var retval = new Dictionary<string, string> ();

			// remove BOM
			res = res.Substring (1);

			// remove NEW-LINE-SEPARATOR
			res = res.Replace ("\x2028", Environment.NewLine);
			int index = 0;
			string[] separator = new string[] { "\" = \"" };
			string[] lines = res.Split (new string[] { Environment.NewLine }, StringSplitOptions.None);
			while (index < lines.Length) {
				string line = lines [index++];
				if (!String.IsNullOrWhiteSpace (line)) {
					string[] words = line.Split (separator, 2, StringSplitOptions.RemoveEmptyEntries);
					if (words != null && words.Length == 2) {
						string key = words [0];
						string value = words [1];

						if (key.Length < 2 || value.Length < 1) {
							PCLLogger.WriteLog (String.Format ("wrong localization key = [{0}]", line));
							continue;
						}
						
						key = key.TrimStart ('"');

						// read multiline value
						int markPos = value.LastIndexOf ("\";");
						while (markPos == -1) {
							value += Environment.NewLine + lines[index++];
							markPos = value.LastIndexOf ("\";");
						}
						value = value.Substring (0, markPos);

						// For a repeated key the first value stays; the later line is only logged.
						if (retval.ContainsKey (key)) {
							PCLLogger.WriteLog (String.Format ("duplicated localization key = [{0}]", line));
							continue;
						}

						retval.Add (key, value);
					}
				}
			}

			if (retval.Count > 0) {
				return retval;
			} else {
				return null;
			}
		}
	}
}
