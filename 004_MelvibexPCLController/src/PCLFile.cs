/*
 * A static front over the IPCLFile given to MakeReal, which must run before any other call. Most
 * methods forward to the platform unchanged. The four special-folder paths are cached in static
 * fields the first time each is fetched. ClearDirectory and CreateDirectoryForFile are built here
 * from DirectoryExists, DeleteDirectory and CreateDirectory.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;

namespace Melvibex.PCLController
{
	public static class PCLFile
	{
		static IPCLFile real;

		/// <summary>
		/// Each path is filled on the first request for that folder and then returned without
		/// asking the platform again. A null result is not cached.
		/// </summary>
		static string documentFolder;
		static string libraryFolder;
		static string downloadFolder;
		static string cacheFolder;

		public static void MakeReal(IPCLFile concrete) {
			real = concrete;
		}

		public static Task CopyAsync(string src, string dest, bool overwrite) {
			return real.CopyAsync (src, dest, overwrite);
		}

		public static void Copy(string src, string dest, bool overwrite) {
			real.Copy (src, dest, overwrite);
		}

		public static void WriteAllBytes(string path, byte[] bytes) {
			real.WriteAllBytes (path, bytes);
		}

		public static Task WriteAllBytesAsync(string path, byte[] bytes) {
			return real.WriteAllBytesAsync (path, bytes);
		}

		public static void WriteAllText(string path, string text) {
			real.WriteAllText (path, text);
		}

		public static Task WriteAllTextAsync(string path, string text) {
			return real.WriteAllTextAsync (path, text);
		}

		/// <summary>
		/// Declared as an extension on string, so it can be called as somePath.DeleteFile().
		/// </summary>
		public static void DeleteFile(this string path) {
			real.DeleteFile (path);
		}

		public static void CreateDirectory(string path) {
			real.CreateDirectory (path);
		}

		public static bool FileExists(string path) {
			return real.FileExists (path);
		}

		public static bool DirectoryExists(string path) {
			return real.DirectoryExists (path);
		}

		public static List<string> GetDirectories(string path) {
			return real.GetDirectories (path);
		}

		public static List<string> GetFiles(string path) {
			return real.GetFiles (path);
		}

		/// <summary>
		/// By default every file name matches "*.*" and only the given folder is searched.
		/// EnumerateDirs below uses the same defaults.
		/// </summary>
		public static IEnumerable<string> EnumerateFiles(string path, string searchPattern="*.*", bool topDirectoryOnly=true) {
			return real.EnumerateFiles (path, searchPattern, topDirectoryOnly);
		}

		public static IEnumerable<string> EnumerateDirs(string path, string searchPattern="*.*", bool topDirectoryOnly=true) {
			return real.EnumerateDirs (path, searchPattern, topDirectoryOnly);
		}

		public static void DeleteDirectory(string path) {
			real.DeleteDirectory (path);
		}

		public static string GetDocumentFolder() {
			if (documentFolder == null) {
				documentFolder = real.GetDocumentFolder (); 
			}
			return documentFolder;
		}

		public static string GetLibraryFolder() {
			if (libraryFolder == null) {
				libraryFolder = real.GetLibraryFolder ();
			}
			return libraryFolder;
		}

		public static string GetDownloadFolder() {
			if (downloadFolder == null) {
				downloadFolder = real.GetDownloadFolder ();
			}
			return downloadFolder;
		}

		public static string GetCacheFolder() {
			if (cacheFolder == null) {
				cacheFolder = real.GetCacheFolder ();
			}
			return cacheFolder;
		}

		public static Stream OpenRead(string path) {
			return real.OpenRead (path);
		}

		public static Stream CreateOrOverwrite(string path) {
			return real.CreateOrOverwrite (path);
		}

		public static Stream CreateOrAppend(string path) {
			return real.CreateOrAppend (path);
		}

		/// <summary>
		/// Returns the platform's answer as is. Unlike CreateOrOverwrite and CreateOrAppend, it
		/// returns a bool, not a stream.
		/// </summary>
		public static bool CreateNew(string path) {
			return real.CreateNew (path);
		}

		public static bool MoveFile(string src, string to) {
			return real.MoveFile (src, to);
		}

		public static bool MoveDirectory(string src, string to) {
			return real.MoveDirectory (src, to);
		}

		/// <summary>
		/// Whatever the platform returns for a missing file comes back unchanged.
		/// ImageClient102.Upload treats a null result as failure.
		/// </summary>
		public static byte[] ReadAllBytes(string path) {
			return real.ReadAllBytes (path);
		}

		public static string ReadAllText(string path) {
			return real.ReadAllText (path);
		}

		/// <summary>
		/// Removes the directory through DeleteDirectory only if it exists, then always creates it.
		/// Either way the path exists as a directory afterwards.
		/// </summary>
		public static void ClearDirectory(string path) {
			if (real.DirectoryExists (path)) {
				real.DeleteDirectory (path);
			}
			real.CreateDirectory (path);
		}

		public static void CreateDirectoryForFile(string filePath) {
			// For "a/b/c.txt" this yields "a/b", and that directory is created only when it does
			// not yet exist.
			var directoryOfFile = Path.GetDirectoryName (filePath);
			if (!real.DirectoryExists (directoryOfFile)) {
				real.CreateDirectory (directoryOfFile);
			}
		}

		public static int GetFileCount(string path) {
			return real.GetFileCount (path);
		}

		public static string GetTempFileName() {
			return real.GetTempFileName ();
		}

		public static long GetFileLength(string path) {
			return real.GetFileLength (path);
		}
	}
}
