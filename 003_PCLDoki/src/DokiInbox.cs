/*
 * Holds the ordered list of inbox message numbers, loaded lazily from PCLSaver and saved back
 * after each change, with every access taken under one lock. Navigation is cyclic: NextMessage and
 * PrevMessage wrap at the ends, and Remove returns the number now sitting in the removed slot, or
 * the first one, so a viewer can move on. Zero is the answer for an empty inbox.
 */
using System;
using System.Collections.Generic;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class DokiInbox {
		private static Object syncRoot = new Object();
		private static List<Int64> _inbox;
		private static List<Int64> inbox {
			get {
				if (_inbox == null) {
					_inbox = PCLSaver.LoadObject<List<Int64>> (DokiKeyNames.InboxList);
					if (_inbox == null)
						_inbox = new List<Int64> ();
				}
				return _inbox;
			}
		}

		public static Boolean IsEmpty {
			get { lock (syncRoot) { return inbox.Count == 0; } }
		}

		public static Int32 Count {
			get { lock (syncRoot) { return inbox.Count; } }
		}

		public static Int64 LastMessage {
			get {
				lock (syncRoot) {
					if (inbox.Count > 0)
						return inbox[inbox.Count - 1];
					else
						return 0L;
				}
			}
		}

		public static Int64 FirstMessage {
			get {
				lock (syncRoot) {
					if (inbox.Count > 0)
						return inbox[0];
					else
						return 0L;
				}
			}
		}

		public static Int64 Remove(Int64 msgNo) {
			lock (syncRoot) {
				// Returns -1 when the number is absent and 0 when the inbox becomes empty.
				// Example: removing 20 from [10,20,30] leaves [10,30] and returns 30, while
				// removing 30 returns 10.
				Int32 index = inbox.IndexOf (msgNo);
				if (index == -1)
					return -1L;

				inbox.RemoveAt (index);
				PCLSaver.SaveObject (DokiKeyNames.InboxList, inbox);

				if (inbox.Count == 0)
					return 0L;
				else if (index >= inbox.Count)
					return inbox [0];
				else
					return inbox [index];
			}
		}

		public static Int64 NextMessage(Int64 msgNo) {
			lock (syncRoot) {
				// With a single entry, the given number comes back unchanged, just as it does when
				// the number is not in the list.
				if (inbox.Count == 1)
					return msgNo;

				Int32 index = inbox.IndexOf (msgNo);
				if (index == -1)
					return msgNo;

				index ++;
				if (index >= inbox.Count)
					return inbox[0];
				else
					return inbox [index];
			}
		}

		public static Int64 PrevMessage(Int64 msgNo) {
			lock (syncRoot) {
				if (inbox.Count == 1)
					return msgNo;

				Int32 index = inbox.IndexOf (msgNo);
				if (index == -1)
					return msgNo;

				index --;
				if (index < 0)
					return inbox [inbox.Count - 1];
				else
					return inbox [index];
			}
		}

		public static String GetPosition(Int64 msgNo) {
			lock (syncRoot) {
				Int32 index = inbox.IndexOf (msgNo);

				// An absent number gives "0/N" because IndexOf returns -1.
				return String.Format ("{0}/{1}", index + 1, inbox.Count);
			}
		}

		public static void AddRange(List<Int64> list) {
			lock (syncRoot) {
				// Sorting the incoming list (which modifies the caller's list) keeps newly
				// appended numbers in ascending order. Numbers already present are skipped, and
				// existing entries are not re-sorted.
				if (list.Count > 1)
					list.Sort ();

				foreach (Int64 item in list) {
					if (!inbox.Contains (item))
						inbox.Add (item);
				}

				PCLSaver.SaveObject (DokiKeyNames.InboxList, inbox);
			}
		}

		public static void Clear() {
			lock (syncRoot) {
				inbox.Clear ();
				PCLSaver.SaveObject (DokiKeyNames.InboxList, inbox);
			}
		}
	}
}
