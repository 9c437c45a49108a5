/*
 * Keeps home-board items in a memory table backed by one JSON file per id, along with a persisted
 * ordered list of live ids and a persisted index into that list. SaveLiveList replaces the list
 * and returns the ids that have no stored board, so the caller can fetch those and pass them to
 * Add. GetNextHomeBoard rotates through the list, skips boards that fail the OS or language check,
 * and saves the chosen index. CurrentHomeBoard reads the board at the saved index without moving
 * it.
 */
using System;
using System.Collections.Generic;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class DokiHomeBoardCache {
		private static Dictionary<String, DokiHomeBoard> cacheTable = new Dictionary<String, DokiHomeBoard>();

		private static DokiHomeBoard Load(String id) {
			String text = PCLFile.ReadAllText(DokiPath.HomeBoardPath(id));
			if (String.IsNullOrEmpty(text))
				return null;

			return text.ToJsonObject<DokiHomeBoard>();
		}

		private static void Save(DokiHomeBoard item) {
			PCLFile.WriteAllText(DokiPath.HomeBoardPath (item.Id), item.ToJsonString ());
		}

		public static DokiHomeBoard GetHomeBoard(String id) {
			if (String.IsNullOrEmpty (id))
				return null;

			// A missing file is cached as null as well, so later lookups of that id skip the disk
			// until Add replaces the entry.
			if (!cacheTable.ContainsKey (id))
				cacheTable [id] = Load (id);

			return cacheTable [id];
		}

		#region Live List
		private static List<String> liveList;

		private static List<String> LiveList {
			get {
				if (liveList == null) {
					// Loaded once on first access; a missing saved list becomes an empty one, so
					// the Count checks below never see null.
					liveList = PCLSaver.LoadObject<List<String>> (DokiKeyNames.HomeBoardList) ?? new List<String> ();
				}
				return liveList;
			}
			set {
				liveList = value ?? new List<String> ();
				PCLSaver.SaveObject (DokiKeyNames.HomeBoardList, liveList);
			}
		}

		public static List<String> SaveLiveList (List<String> list) {
			List<String> result = new List<String> ();

			// The setter stores and persists the list, turning null into an empty list; the loop
			// then reads the list back through the property.
			LiveList = list;

			foreach (String id in LiveList) {
				if (GetHomeBoard (id) == null)
					result.Add (id);
			}

			return result;
		}
		#endregion
		
		#region Current Home Board
		/// <summary>
		/// The default is -1 when nothing is saved, so the first GetNextHomeBoard call starts its
		/// search at index 0.
		/// </summary>
		private static int currentHomeBoardIndex = PCLSaver.LoadObject<int> (DokiKeyNames.HomeBoardIndex, -1);

		private static int CurrentHomeBoardIndex {
			get { return currentHomeBoardIndex; }
			set {
				currentHomeBoardIndex = value;
				PCLSaver.SaveObject (DokiKeyNames.HomeBoardIndex, value);
			}
		}

		public static bool CheckOS(this DokiHomeBoard item, int os) {
			// Ids starting with "all" match any OS; the other prefixes match only their own OS
			// value.
			if (item.Id.StartsWith ("all"))
				return true;
			else if (os == (int)OSType.iOS && item.Id.StartsWith ("ios"))
				return true;
			else if (os == (int)OSType.Android && item.Id.StartsWith ("android"))
				return true;

			return false;
		}

		public static bool CheckLanguage(this DokiHomeBoard item, String lan) {
			// Korean and Japanese need a title in that language; every other language needs an
			// English title instead.
			if (lan == "ko" || lan == "ja")
				return item.Title.ContainsKey (lan);
			else
				return item.Title.ContainsKey ("en");
		}

		public static DokiHomeBoard CurrentHomeBoard {
			get {
				if (LiveList.Count == 0)
					return null;

				Int32 index = CurrentHomeBoardIndex;

				if (index < 0 || index >= LiveList.Count)
					return null;

				return GetHomeBoard(LiveList[index]);
			}
		}

		public static DokiHomeBoard GetNextHomeBoard() {
			if (LiveList.Count == 0)
				return null;

			Int32 os = PCLDevice.GetOSType ();
			String language = PCLLocal.CurrentLanguage;

			Int32 index = CurrentHomeBoardIndex;
			// Wraps around: with 3 ids and a saved index of 2, the search starts at 0. Together
			// the two loops visit every position once, beginning just after the current one.
			index ++;
			if (index >= LiveList.Count)
				index = 0;

			for (Int32 i = index; i < LiveList.Count; i ++) {
				DokiHomeBoard board = GetHomeBoard (LiveList [i]);
				if (board != null && board.CheckOS (os) && board.CheckLanguage (language)) {
					// The index is saved only on a match, so it stays unchanged when no board
					// qualifies.
					CurrentHomeBoardIndex = i;
					return board;
				}
			}

			for (Int32 i = 0; i < index; i ++) {
				DokiHomeBoard board = GetHomeBoard (LiveList [i]);
				if (board != null && board.CheckOS (os) && board.CheckLanguage (language)) {
					CurrentHomeBoardIndex = i;
					return board;
				}
			}

			return null;
		}
		#endregion

		public static void Add(DokiHomeBoard item) {
			// Writes through to both the memory table and the file, replacing any earlier entry
			// with the same id.
			cacheTable[item.Id] = item;
			Save (item);
		}

		public static void AddRange(List<DokiHomeBoard> list) {
			foreach (DokiHomeBoard m in list)
				Add (m);
		}
	}
}
