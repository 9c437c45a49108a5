/*
 * Declares the file-system operations shared code needs: copying and whole-file reads and writes,
 * some with Task-returning twins, creating, moving and deleting files and directories, listing and
 * enumerating entries, opening streams, and locating the document, library, download, cache and
 * temp locations.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public interface IPCLFile
	{
		void Copy(string src, string dest, bool overwrite);
		Task CopyAsync(string src, string dest, bool overwrite);
		void WriteAllBytes(string path, byte[] bytes);
		Task WriteAllBytesAsync(string path, byte[] bytes);
		void WriteAllText(string path, string text);
		Task WriteAllTextAsync(string path, string text);
		void DeleteFile(string path);
		void CreateDirectory(string path);
		bool FileExists(string path);
		bool DirectoryExists(string path);
		List<string> GetDirectories(string path);
		List<string> GetFiles(string path);
		/// <summary>
		/// topDirectoryOnly chooses between searching path itself and its whole subtree.
		/// </summary>
		IEnumerable<string> EnumerateFiles(string path, string searchPattern, bool topDirectoryOnly);
		IEnumerable<string> EnumerateDirs(string path, string searchPattern, bool topDirectoryOnly);
		void DeleteDirectory(string path);
		string GetDocumentFolder();
		string GetLibraryFolder();
		string GetDownloadFolder();
		string GetCacheFolder();
		Stream OpenRead(string path);
		Stream CreateOrOverwrite(string path);
		Stream CreateOrAppend(string path);
		/// <summary>
		/// CreateNew and the two Move methods report their outcome as a bool instead of returning
		/// nothing.
		/// </summary>
		bool CreateNew(string path);
		bool MoveFile(string src, string to);
		bool MoveDirectory(string src, string to);
		byte[] ReadAllBytes(string path);
		string ReadAllText(string path);
		int GetFileCount(string path);
		string GetTempFileName();
		long GetFileLength(string path);
	}
}
