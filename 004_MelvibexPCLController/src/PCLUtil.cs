/*
 * Static entry point for platform utilities: MakeReal stores one IPCLUtil in a shared field, and
 * the signal, encoding, sort and clipboard methods forward to it, so MakeReal must be called
 * first. Query-string parsing and type-name formatting run locally; a button click becomes a
 * ButtonClicked signal carrying name and index.
 */
using System;
using System.Collections.Generic;

namespace Melvibex.PCLController
{
	public abstract class PCLUtil
	{
		#region SendSignal
		public const string SignalKey = "PCLUtilSignalKey";
		public const string SignalValue = "PCLUtilSignalValue";
		public const string SignalArgs = "PCLUtilSignalArgs";
		public const string ButtonClicked = "PCLUtilSignalButtonClicked";

		#endregion

		#region SetConcrete

		private static IPCLUtil real;
		public static void MakeReal(IPCLUtil concrete)
		{
			real = concrete;
		}

		public static void SendSignal(string name, params object[] args)
		{
			// Signals are silently dropped until MakeReal has supplied an implementation.
			real?.SendSignal(name, args);
		}

		#endregion

		#region Encoding

		public static System.Text.Encoding GetEncoding(int codePage)
		{
			// No null guard here: calling before MakeReal throws NullReferenceException.
			return real.GetEncoding(codePage);
		}

		#endregion

		#region Number Sort

		public static int NumericSort(string a, string b)
		{
			return real.NumericSort(a, b);
		}

		#endregion

		#region Reflection

		public static string GetTypeName(Type type)
		{
			// Gives "Namespace.Type, AssemblyName" with no version, culture or key token.
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		#endregion

		#region Clipboard
		public static void CopyToClipboard(string text)
		{
			real.CopyToClipboard(text);
		}
		#endregion

		#region Query String
		public static List<KeyValuePair<string, string>> ParseQueryString(string queryString)
		{
			var queryProperties = new List<KeyValuePair<string, string>>();

			foreach (string queryParam in queryString.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				// A limit of 2 keeps later '=' inside the value, and dropping empty parts makes
				// "c=" or "=b" one part, so they are skipped; "a=1&b=x=y&c=" gives (a,1) and
				// (b,x=y).
				var splittedQueryParam = queryParam.Split('=', 2, StringSplitOptions.RemoveEmptyEntries);
				if (splittedQueryParam.Length != 2) { continue; }
				queryProperties.Add(new KeyValuePair<string, string>(splittedQueryParam[0], splittedQueryParam[1]));
			}

			return queryProperties;
		}

		public static string ParseQueryString(string url, string target)
		{
			if (string.IsNullOrWhiteSpace(url)) { return null; }
			int index = url.IndexOf('?');
			if (index == -1) { return null; }
			string queries = url.Substring(index + 1);
			if (string.IsNullOrWhiteSpace(queries)) { return null; }

			// Same splitting rules as the list overload; the first key equal to target
			// (case-sensitive) wins, so later duplicates are ignored.
			foreach (string queryParam in queries.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				var splittedQueryParam = queryParam.Split('=', 2, StringSplitOptions.RemoveEmptyEntries);
				if (splittedQueryParam.Length != 2) { continue; }
				if (splittedQueryParam[0] == target)
				{
					return splittedQueryParam[1];
				}
			}

			return null;
		}

		#endregion

		#region Button Click

		public static void SendButtonClick(string buttonName, int index)
		{
			SendSignal(ButtonClicked, buttonName, index);
		}

		#endregion
	}
}
