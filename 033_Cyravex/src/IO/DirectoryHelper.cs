/*
 * Static helpers for copying, creating, emptying, deleting and inspecting directory trees on the
 * local file system. The copy and delete routines enumerate the whole tree first, then report
 * progress as the fraction of finished work items through an optional callback. Several methods
 * build target paths by plain string concatenation of a root and a suffix cut from the source, so
 * callers must keep trailing separators consistent. PathHelper supplies the relative-path
 * arithmetic for CopyFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Cyravex.IO
{
    public class DirectoryHelper
    {
        public static void CopyAll(string sourceDirectory, string targetDirectory, Action<double> progressCallback = null)
        {
            if (string.IsNullOrEmpty(sourceDirectory))
                throw new ArgumentNullException("sourceDirectory");
            if (string.IsNullOrEmpty(targetDirectory))
                throw new ArgumentNullException("targetDirectory");

            var currentPosition = 0;
            // Both listings are taken up front, so the total below stays fixed for the whole copy.
            string[] directories = Directory.GetDirectories(sourceDirectory, "*", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(sourceDirectory, "*.*", SearchOption.AllDirectories);
            // Directories and files count alike: with 2 subdirectories and 3 files the callback
            // sees 0.2, 0.4, 0.6, 0.8 and 1.0. With nothing to copy the loops never run, so the
            // division is never reached.
            var workItemsCount = directories.Length + files.Length;

            // Directories are created before any file is copied, so every file's parent folder
            // already exists in the target.
            foreach (var directory in directories)
            {
                currentPosition++;
                // The suffix after sourceDirectory is appended verbatim: with source C:\src and
                // target D:\dst, C:\src\a becomes D:\dst\a. CreateDirectory also creates missing
                // parents, including the target root.
                Directory.CreateDirectory(targetDirectory + directory.Substring(sourceDirectory.Length));
                if (progressCallback != null)
                    progressCallback(currentPosition/(double) workItemsCount);
            }

            foreach (var file in files)
            {
                currentPosition++;
                // Existing target files are overwritten.
                File.Copy(file, targetDirectory + file.Substring(sourceDirectory.Length), true);
                if (progressCallback != null)
                    progressCallback(currentPosition/(double) workItemsCount);
            }
        }

        /// <summary>
        /// Creates targetPath if needed, then copies sourceFile to targetPath plus its path
        /// relative to sourceRootPath. No separator is inserted: root C:\r, file C:\r\a.txt and
        /// target D:\t\ give D:\t\a.txt. File.Copy throws if the destination file already exists.
        /// </summary>
        public static void CopyFile(string sourceRootPath, string sourceFile, string targetPath)
        {
            if (!Directory.Exists(targetPath))
                CreateDirectoryRecursively(new DirectoryInfo(targetPath));

            var sourceRootPathDelta = PathHelper.GetRootPathDelta(sourceRootPath, sourceFile);
            File.Copy(sourceFile, targetPath + sourceRootPathDelta);
        }

        /// <summary>
        /// Walks up to the first existing ancestor and creates the missing levels from the top
        /// down. A directory without a parent, such as a drive root, is never created.
        /// </summary>
        public static void CreateDirectoryRecursively(DirectoryInfo directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");

            if (directory.Parent == null)
                return;

            if (!directory.Parent.Exists)
                CreateDirectoryRecursively(directory.Parent);

            directory.Create();
        }

        /// <summary>
        /// With ignoreLast the final segment is dropped, so C:\a\b\f.txt creates C:\a\b. Without it
        /// a trailing separator is added first, so GetDirectoryName returns the full path and
        /// C:\a\b itself is created. Empty input, or a result with no directory part, does nothing.
        /// </summary>
        public static void CreateDirectoryRecursively(string path, bool ignoreLast)
        {
            if (string.IsNullOrEmpty(path))
                return;

            var directoryPath = Path.GetDirectoryName(ignoreLast ? path : PathHelper.AddLastSeparator(path));
            if (string.IsNullOrEmpty(directoryPath))
                return;

            CreateDirectoryRecursively(new DirectoryInfo(directoryPath));
        }

        /// <summary>
        /// Files are deleted one by one only so that progress can be reported; the recursive
        /// Directory.Delete then removes the emptied folder tree.
        /// </summary>
        public static void DeleteAll(string path, Action<double> progressCallback)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            var currentPosition = 0;
            string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
            // The extra item stands for the final directory removal: with 3 files the callback
            // sees 0.25, 0.5 and 0.75, then exactly 1 once the directory is gone.
            var workItemsCount = files.Length + 1;

            foreach (var file in files)
            {
                currentPosition++;
                File.Delete(file);
                if (progressCallback != null)
                    progressCallback(currentPosition/(double) workItemsCount);
            }

            Directory.Delete(path, true);

            if (progressCallback != null)
                progressCallback(1);
        }

        /// <summary>
        /// Removes the top-level subdirectories, with their contents, and the top-level files of
        /// path, but keeps path itself.
        /// </summary>
        public static void DeleteDirectoryEntries(string path)
        {
            foreach (var directory in Directory.GetDirectories(path, "*.*"))
                Directory.Delete(directory, true);

            foreach (var file in Directory.GetFiles(path, "*.*"))
                File.Delete(file);
        }

        /// <summary>
        /// Runs the deletion on the thread pool: top-level files go first, then each subdirectory
        /// recursively. The argument and existence checks run synchronously before the task starts.
        /// The result is true whenever the task completes, and any failure surfaces as an Exception
        /// wrapping the original one.
        /// </summary>
        public static async Task<bool> EmptyAsync(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                throw new ArgumentNullException("directory");
            if (!Directory.Exists(directory))
                throw new IOException(string.Format("the directory '{0}' does not exist.", directory));

            var result = await Task.Run(() =>
            {
                try
                {
                    var directoryInfo = new DirectoryInfo(directory);
                    directoryInfo.GetFiles().ToList().ForEach(file => { file.Delete(); });
                    directoryInfo.GetDirectories().ToList().ForEach(subFolders => { subFolders.Delete(true); });
                    return true;
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("The directory '{0}' could not be emptied. Look at inner exception", directory), e);
                }
            });

            return result;
        }

        public static string[] GetDirectoriesRecursively(string path, string searchPattern)
        {
            return Directory.GetDirectories(path, searchPattern, SearchOption.AllDirectories);
        }

        public static string[] GetFilesRecursively(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
        }

        /// <summary>
        /// True if any file matching searchPattern exists anywhere below directoryPath; an empty,
        /// missing or non-directory path gives false instead of throwing.
        /// </summary>
        public static bool HasFiles(string directoryPath, string searchPattern)
        {
            if (string.IsNullOrEmpty(directoryPath))
                return false;

            if (!IsDirectory(directoryPath))
                return false;

            return Directory.GetFiles(directoryPath, searchPattern, SearchOption.AllDirectories).Any();
        }

        /// <summary>
        /// Probes access by creating a randomly named file that is removed when its handle closes;
        /// any exception while doing so means false. A missing directory throws rather than
        /// returning false.
        /// </summary>
        public static bool HasWritePermission(string directory)
        {
            if (!Directory.Exists(directory))
                throw new IOException(string.Format("the directory '{0}' does not exist.", directory));

            var randomFilePath = Path.Combine(directory, Path.GetRandomFileName());
            try
            {
                using (var fileStream = File.Create(randomFilePath, 1, FileOptions.DeleteOnClose)) fileStream.Close();
                // File.Delete does nothing when the file is already gone, so this line does not
                // throw after DeleteOnClose removed it.
                File.Delete(randomFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// False for empty, missing or file paths; otherwise the attribute check confirms the
        /// Directory flag.
        /// </summary>
        public static bool IsDirectory(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (!Directory.Exists(path))
                return false;

            var fileAttributes = File.GetAttributes(path);
            return (fileAttributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        /// <summary>
        /// Only immediate children count, so a folder that holds nothing but an empty subfolder is
        /// not empty.
        /// </summary>
        public static bool IsEmpty(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                throw new ArgumentNullException("directory");
            if (!Directory.Exists(directory))
                throw new DirectoryNotFoundException(string.Format("Directory with name '{0}' was not found.", directory));

            var directories = Directory.GetDirectories(directory);
            var files = Directory.GetFiles(directory);
            return directories.Length == 0 && files.Length == 0;
        }
    }
}
