/*
 * Caches postcard messages by number in memory, backed by one JSON file per message under
 * DokiPath.MessageFolder. Messages form reply chains through replyOf, and the chain walkers follow
 * that link back until GetMessage returns null, which happens for number 0 or for a message not
 * stored locally. Add and AddRange write each message to both memory and disk.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class DokiMessageCache {
		#region SaveLoad
		private static Dictionary<Int64, DokiMessage> cacheTable = new Dictionary<Int64, DokiMessage>();

		private static DokiMessage Load(Int64 msgNo) {
			String text = PCLFile.ReadAllText(DokiPath.MessagePath(msgNo));
			if (String.IsNullOrEmpty(text))
				return null;

			return text.ToJsonObject<DokiMessage>();
		}

		private static void Save(DokiMessage msg) {
			PCLFile.WriteAllText(DokiPath.MessagePath(msg.messageNo), msg.ToJsonString());
		}

		private static async Task SaveAsync(DokiMessage msg) {
			await PCLFile.WriteAllTextAsync(DokiPath.MessagePath (msg.messageNo), msg.ToJsonString ());
		}
		#endregion

		public static DokiMessage GetMessage(Int64 msgNo) {
			// Zero marks the end of a chain, so it returns at once without touching the cache or
			// disk.
			if (msgNo == 0)
				return null;

			if (!cacheTable.ContainsKey (msgNo))
				cacheTable [msgNo] = Load (msgNo);

			return cacheTable [msgNo];
		}

		public static Boolean IsFriendly(Int64 msgNo) {
			// A chain of six or more locally stored messages counts as friendly.
			return GetMessageCount (msgNo) >= 6;
		}

		public static Int32 GetMessageCount(Int64 msgNo) {
			Int32 count = 0;
			DokiMessage message = GetMessage(msgNo);

			while (message != null) {
				count ++;
				message = GetMessage (message.replyOf);
			}

			return count;
		}

		public static DokiMessage GetRootMessage(Int64 msgNo) {
			DokiMessage message = GetMessage (msgNo);
			while (message != null) {
				DokiMessage next = GetMessage (message.replyOf);
				if (next == null)
					break;
				message = next;
			}

			return message;
		}

		public static List<DokiMessage> GetMessageList(Int64 msgNo) {
			List<DokiMessage> list = new List<DokiMessage> ();
			DokiMessage message = GetMessage (msgNo);

			while (message != null) {
				// Inserting at the front while walking backward puts the list in root-first order,
				// with the given message last.
				list.Insert (0, message);
				message = GetMessage (message.replyOf);
			}

			return list;
		}

		public static void Add(DokiMessage msg) {
			cacheTable[msg.messageNo] = msg;
			Save (msg);
		}

		public static void AddRange(List<DokiMessage> msgList) {
			foreach (DokiMessage item in msgList) {
				cacheTable[item.messageNo] = item;
				Save (item);
			}
		}

		public static async Task AddRangeAsync(List<DokiMessage> msgList) {
			foreach (DokiMessage item in msgList) {
				cacheTable[item.messageNo] = item;
				// Awaiting each save in turn writes the files one at a time, in list order.
				await SaveAsync (item);
			}
		}

		public static Boolean HasMore(Int64 msgNo) {
			DokiMessage root = GetRootMessage (msgNo);

			// True when the oldest locally stored message still points at a parent, meaning
			// earlier messages exist that are not stored here.
			return root != null && root.replyOf != 0;
		}

		public static Int32 GetTotalMessageCount() {
			// Counts the files in the message folder, so the result reflects saved messages rather
			// than the memory table.
			return PCLFile.GetFileCount (DokiPath.MessageFolder);
		}
	}
}
