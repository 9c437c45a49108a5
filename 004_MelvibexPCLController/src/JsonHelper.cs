/*
 * Thin wrappers over Newtonsoft.Json. Every parse method turns a thrown exception into null or
 * default(T), so callers test the result instead of catching exceptions.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvibex.PCLController
{
	public static class JsonHelper
	{
		public static string ToJsonString(this object obj)
		{
			return JsonConvert.SerializeObject (obj);
		}

		public static T ToJsonObject<T>(this string str)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(str);
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		public static object ToJsonObject(this string str, Type type)
		{
			try
			{
				return JsonConvert.DeserializeObject(str, type);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static JObject ToJsonObject(this string str)
		{
			try
			{
				return JObject.Parse(str);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static JArray ToJsonArray(this string str)
		{
			try
			{
				return JArray.Parse(str);
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Reads a flat JSON object of string values and returns the one under target. With
		/// {"a":"1"} and "a" it gives "1". Unparsable text or a missing key gives null.
		/// </summary>
		public static string Extract(string jsonText, string target) {
			var json = jsonText.ToJsonObject<Dictionary<string, string>>();
			string retval = null;
			if (json != null) {
				json.TryGetValue (target, out retval);
			}
			return retval;
		}
	}
}
