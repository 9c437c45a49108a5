/*
 * Implements IPCLFile for Android with System.IO, taking the cache and library folders from the
 * Android application context. The WriteAll and Copy methods call PCLFile.CreateDirectoryForFile
 * on the target first and, like the delete methods, log any exception through PCLLogger instead of
 * throwing. The read, move, CreateNew and size methods turn failures into null, false or 0, while
 * the enumeration, listing and stream-opening methods let exceptions reach the caller. CopyAsync
 * stages data in a sibling .tmp file before moving it over the destination, whereas Copy copies
 * straight to it.
 */
namespace Melvibex.PCLController
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    public class PCLFileAndroid : IPCLFile
    {
        public Stream OpenRead(string path)
        {
            // The file opens read-only but shares read and write access, so a file that another
            // handle is still writing can be read at the same time.
            return System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public IEnumerable<string> EnumerateDirs(string path, string searchPattern, bool topDirectoryOnly)
        {
            // Full paths come back lazily; with topDirectoryOnly false every subdirectory is
            // walked, and the search pattern applies at each level.
            return System.IO.Directory.EnumerateDirectories(path, searchPattern, topDirectoryOnly ? System.IO.SearchOption.TopDirectoryOnly : System.IO.SearchOption.AllDirectories);
        }

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, bool topDirectoryOnly)
        {
            return System.IO.Directory.EnumerateFiles(path, searchPattern, topDirectoryOnly ? System.IO.SearchOption.TopDirectoryOnly : System.IO.SearchOption.AllDirectories);
        }

        public void WriteAllText(string path, string text)
        {
            // Any failure, including in the directory step, is logged and swallowed, so the caller
            // gets no signal that nothing was written.
            try
            {
                PCLFile.CreateDirectoryForFile(path);
                System.IO.File.WriteAllText(path, text);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public async Task WriteAllTextAsync(string path, string text)
        {
            try
            {
                PCLFile.CreateDirectoryForFile(path);
                // File.CreateText truncates an existing file and writes UTF-8; the using block
                // flushes and closes it after the awaited write.
                using (StreamWriter writer = System.IO.File.CreateText(path))
                {
                    await writer.WriteAsync(text).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public void WriteAllBytes(string path, byte[] bytes)
        {
            try
            {
                PCLFile.CreateDirectoryForFile(path);
                System.IO.File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public async Task WriteAllBytesAsync(string path, byte[] bytes)
        {
            try
            {
                PCLFile.CreateDirectoryForFile(path);
                // The target is created or truncated with a 4096-byte buffer, and the whole array
                // is then written in one call.
                using (FileStream writer = System.IO.File.Create(path, 4096))
                {
                    await writer.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public void CreateDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Unlike EnumerateDirs, this returns bare names of the immediate subdirectories, not full
        /// paths, and a missing directory's exception propagates.
        /// </summary>
        public List<string> GetDirectories(string path)
        {
            List<string> list = new List<string>();
            foreach (DirectoryInfo sub in new DirectoryInfo(path).EnumerateDirectories())
            {
                list.Add(sub.Name);
            }
            return list;
        }

        /// <summary>
        /// Only the bare names of top-level files are returned, so callers must join them with path
        /// themselves.
        /// </summary>
        public List<string> GetFiles(string path)
        {
            List<string> list = new List<string>();
            foreach (FileInfo file in new DirectoryInfo(path).EnumerateFiles())
            {
                list.Add(file.Name);
            }
            return list;
        }

        public async Task CopyAsync(string src, string dest, bool overwrite)
        {
            try
            {
                PCLFile.CreateDirectoryForFile(dest);
                // With overwrite false, an existing destination is kept and the method returns
                // without reading src, whereas Copy logs an exception in that case.
                if (System.IO.File.Exists(dest) && !overwrite)
                {
                    return;
                }

                // Data goes to dest.tmp first; deleting a leftover temp file beforehand does
                // nothing when none exists, because File.Delete ignores a missing file.
                string temp = dest + ".tmp";
                System.IO.File.Delete(temp);
                using (FileStream SourceStream = System.IO.File.OpenRead(src))
                using (FileStream DestinationStream = System.IO.File.Create(temp))
                {
                    await SourceStream.CopyToAsync(DestinationStream).ConfigureAwait(false);
                }

                // An old file at dest is replaced only now, so a failed copy leaves it as it was.
                System.IO.File.Move(temp, dest, true);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public void Copy(string src, string dest, bool overwrite)
        {
            try
            {
                PCLFile.CreateDirectoryForFile(dest);
                // With overwrite false, File.Copy throws when dest exists, and that exception is
                // only logged.
                System.IO.File.Copy(src, dest, overwrite);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public bool FileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public void DeleteFile(string path)
        {
            try
            {
                System.IO.File.Delete(path);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public void DeleteDirectory(string path)
        {
            try
            {
                // The true flag removes the directory together with all of its contents.
                System.IO.Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }
        }

        public bool DirectoryExists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public string GetCacheFolder()
        {
            return Android.App.Application.Context.CacheDir.AbsolutePath;
        }

        public string GetDocumentFolder()
        {
            return string.Empty;
        }

        public string GetDownloadFolder()
        {
            return string.Empty;
        }

        public string GetLibraryFolder()
        {
            // The library folder maps to the app-private files directory rather than the cache
            // directory.
            return Android.App.Application.Context.FilesDir.AbsolutePath;
        }

        public Stream CreateOrOverwrite(string path)
        {
            // This creates the file or truncates an existing one to zero length; the caller owns
            // the stream and must dispose it.
            return System.IO.File.Create(path);
        }

        public Stream CreateOrAppend(string path)
        {
            // Append mode creates a missing file and places writes at its end, while other handles
            // may still read it.
            return System.IO.File.Open(path, FileMode.Append, FileAccess.Write, FileShare.Read);
        }

        public bool CreateNew(string path)
        {
            try
            {
                // CreateNew mode fails when the file already exists, so true means this call
                // created the empty file; every other failure also yields false.
                using (System.IO.File.Open(path, FileMode.CreateNew, System.IO.FileAccess.Write))
                {
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool MoveFile(string src, string to)
        {
            try
            {
                // Without an overwrite flag, an existing destination makes Move throw, which
                // becomes false.
                System.IO.File.Move(src, to);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool MoveDirectory(string src, string to)
        {
            try
            {
                System.IO.Directory.Move(src, to);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] ReadAllBytes(string path)
        {
            // Any read failure, including a missing file, returns null rather than an empty array.
            try
            {
                return System.IO.File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string ReadAllText(string path)
        {
            try
            {
                return System.IO.File.ReadAllText(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int GetFileCount(string path)
        {
            try
            {
                // Only files directly inside the directory are counted; a missing or unreadable
                // directory also gives 0.
                return System.IO.Directory.EnumerateFiles(path).Count();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public string GetTempFileName()
        {
            return System.IO.Path.GetTempFileName();
        }

        public long GetFileLength(string path)
        {
            try
            {
                FileInfo file = new FileInfo(path);
                // A missing file, an empty file and any exception all give 0.
                if (!file.Exists)
                {
                    return 0;
                }
                else
                {
                    return file.Length;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
