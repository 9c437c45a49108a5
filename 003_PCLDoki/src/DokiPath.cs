/*
 * Builds file-system locations for cached messages, pictures, home boards and uploads, computing
 * each folder path once on first use and keeping it in a static field. Message and home-board
 * files live under the library folder, while pictures and uploads go under the cache folder.
 * ClearCache empties the message and picture folders and creates the home-board folder.
 */
using System;
using System.IO;
using Melvibex.PCLController;

namespace PCLDoki {
	public static class DokiPath {
		public static void ClearCache() {
			PCLFile.ClearDirectory (MessageFolder);
			PCLFile.ClearDirectory (PictureFolder);
			PCLFile.CreateDirectory (HomeBoardFolder);
		}

		#region Upload Folder
		private static String uploadFolder = null;

		public static String UploadFolder {
			get {
				if (uploadFolder == null)
					uploadFolder = Path.Combine (PCLFile.GetCacheFolder (), "upload");
				return uploadFolder;
			}
		}
		#endregion

		#region Home Board Folder
		private static String homeBoardFolder = null;

		private static String HomeBoardFolder {
			get {
				if (homeBoardFolder == null)
					homeBoardFolder = Path.Combine (PCLFile.GetLibraryFolder (), "HomeBoardPool");
				return homeBoardFolder;
			}
		}

		#endregion

		#region Picture Folder
		private static String pictureFolder = null;

		private static String PictureFolder {
			get {
				if (pictureFolder == null)
					pictureFolder = Path.Combine (PCLFile.GetCacheFolder (), "picture");
				return pictureFolder;
			}
		}

		#endregion

		public static String HomeBoardPath(String id) {
			// The id is used as the file name exactly as given, so it must be a valid file name.
			return Path.Combine (HomeBoardFolder, id);
		}

		public static String PicturePath(Int64 messageNo) {
			// For example, message 42 maps to "42.jpg" in the picture folder, whereas message
			// files use the bare number with no extension.
			return Path.Combine (PictureFolder, messageNo.ToString () + ".jpg");
		}

		#region Message Folder
		private static String messageFolder = null;

		public static String MessageFolder {
			get {
				if (messageFolder == null)
					messageFolder = Path.Combine (PCLFile.GetLibraryFolder (), "MessagePool");
				return messageFolder;
			}
		}

		#endregion

		public static String MessagePath(Int64 messageNo) {
			return Path.Combine (MessageFolder, messageNo.ToString ());
		}
	}
}
