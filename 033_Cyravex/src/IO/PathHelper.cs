/*
 * String and file-system helpers for paths: adding or removing a trailing separator, common
 * prefixes, relative suffixes and ..-style reverse paths, existence, openness and name checks,
 * stream copying with progress, and building this namespace's FileInfo records. Separator handling
 * is character based, so results depend on whether callers pass a trailing separator.
 * GetReversePath and GetRootPathDelta also consult the disk through DirectoryHelper.IsDirectory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cyravex.IO
{
    public static class PathHelper
    {
        private const string TiaCloudDottedExtension = ".tiacloud";
        private const string TiaCloudExtension = "tiacloud";
        private const string TiaDottedExtension = ".tia";
        private const string TiaExtension = "tia";

        public static string AddLastSeparator(string path)
        {
            return AddLastSeparator(path, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Appends the separator only when it is missing: C:\a becomes C:\a\, while C:\a\ is
        /// returned as is. Empty or null input throws.
        /// </summary>
        public static string AddLastSeparator(string path, char directorySeparator)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            if (!path.EndsWith(directorySeparator.ToString(CultureInfo.InvariantCulture)))
                return path + directorySeparator.ToString(CultureInfo.InvariantCulture);

            return path;
        }

        /// <summary>
        /// Copies in 8192-byte chunks and reports outputFile.Length divided by inputFile.Length
        /// after each one, so both streams must support Length and any earlier content in
        /// outputFile counts. A 20000-byte input copied into an empty stream reports 0.41, 0.82 and
        /// 1.0.
        /// </summary>
        public static void CopyStream(Stream inputFile, Stream outputFile, Action<double> progressCallback)
        {
            var buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = inputFile.Read(buffer, 0, buffer.Length)) > 0)
            {
                outputFile.Write(buffer, 0, bytesRead);
                if (progressCallback != null)
                    progressCallback(outputFile.Length/(double) inputFile.Length);
            }
        }

        public static bool Exists(string path, int timeout = 1000)
        {
            // File.Exists runs on a thread-pool task; if it does not finish within timeout
            // milliseconds the result is false, while the task keeps running.
            var task = Task.Factory.StartNew(() => File.Exists(path), CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
            return task.Wait(timeout) && task.Result;
        }

        public static string GetFileNameWithoutTiaExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            // Replace strips the extension text: plant.tiacloud becomes plant, and plant.tia
            // becomes plant.
            if (fileName.EndsWith(TiaCloudDottedExtension))
                return fileName.Replace(TiaCloudDottedExtension, string.Empty);

            if (fileName.EndsWith(TiaDottedExtension))
                return fileName.Replace(TiaDottedExtension, string.Empty);

            return fileName;
        }

        /// <summary>
        ///     Gets the delta corresponding to both paths
        /// </summary>
        public static string GetPathDelta(string pathA, string pathB)
        {
            if (string.IsNullOrEmpty(pathA))
                throw new ArgumentNullException("pathA");
            if (string.IsNullOrEmpty(pathB))
                throw new ArgumentNullException("pathB");

            // Copies characters while both strings agree, ordinally and case-sensitively: C:\a\b
            // and C:\a\c give C:\a\, and strings differing in the first character give an empty
            // string.
            var delta = new StringBuilder();
            for (var i = 0; i < pathA.Length && i < pathB.Length; i++)
            {
                if (pathA[i] != pathB[i])
                    break;

                delta.Append(pathA[i]);
            }
            return delta.ToString();
        }

        /// <summary>
        /// Returns null when the file is not found within Exists' default timeout. Name drops the
        /// extension, and Platform is PortalV13 only for a .tiacloud extension; every other
        /// extension, .tia included, maps to ClassicV12.
        /// </summary>
        public static FileInfo GetPathFileInfo(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            if (!Exists(path))
                return null;

            var fileInfo = new System.IO.FileInfo(path);

            var extension = Path.GetExtension(path);
            return new FileInfo
            {
                LastWriteTime = fileInfo.LastWriteTime,
                Name = Path.GetFileNameWithoutExtension(path),
                Path = path,
                Platform = extension == TiaCloudDottedExtension ? FilePlatforms.PortalV13 : FilePlatforms.ClassicV12
            };
        }

        public static string GetReversePath(string rootPath, string path)
        {
            return GetReversePath(rootPath, path, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Climbs from path back to rootPath with one .. per level. For root C:\r and existing
        /// directory C:\r\a\b the result is ..\..\; for a file C:\r\a\f.txt the file counts as a
        /// level too, giving ..\..\f.txt.
        /// </summary>
        public static string GetReversePath(string rootPath, string path, char directorySeparator)
        {
            var reversePath = string.Empty;
            GetReversePath(rootPath, new DirectoryInfo(path), ref reversePath, directorySeparator);
            if (DirectoryHelper.IsDirectory(path))
                return reversePath;

            reversePath = AddLastSeparator(reversePath, directorySeparator);
            return reversePath + Path.GetFileName(path);
        }

        /// <summary>
        /// Each call prepends .. and a separator for the current level, then recurses to the
        /// parent. It stops at rootPath or at a directory with no parent, so a rootPath that is not
        /// an ancestor climbs to the drive root.
        /// </summary>
        public static void GetReversePath(string rootPath, DirectoryInfo directory, ref string reversePath, char directorySeparator)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");

            if (string.IsNullOrEmpty(rootPath))
                throw new ArgumentNullException("rootPath");

            if (rootPath == null)
                throw new ArgumentNullException("rootPath");

            if (directory.Parent == null)
                return;

            var sep = directorySeparator.ToString(CultureInfo.InvariantCulture);
            var rootDirCompare = directory.FullName.EndsWith(sep) ? AddLastSeparator(rootPath) : RemoveLastSeparator(rootPath);
            if (directory.FullName == rootDirCompare)
                return;

            // Add separator
            if (reversePath.Length == 0 || reversePath[0] != sep[0])
                reversePath = reversePath.Insert(0, sep);

            // Add '..' as relative path
            reversePath = reversePath.Insert(0, "..");

            GetReversePath(rootPath, directory.Parent, ref reversePath, directorySeparator);
        }

        /// <summary>
        /// Returns directory relative to rootDirectory, or unchanged if it lies outside. Root C:\r
        /// and file C:\r\a\f.txt give a\f.txt; an existing directory C:\r\a first gets a trailing
        /// separator and gives a\.
        /// </summary>
        public static string GetRootPathDelta(string rootDirectory, string directory)
        {
            var normalizedPathWithLastDirectorySperator = AddLastSeparator(rootDirectory);
            var normalizedSourceWithLastDirectorySperator = DirectoryHelper.IsDirectory(directory) ? AddLastSeparator(directory) : directory;
            if (normalizedSourceWithLastDirectorySperator.StartsWith(normalizedPathWithLastDirectorySperator))
                return normalizedSourceWithLastDirectorySperator.Substring(normalizedPathWithLastDirectorySperator.Length);

            return normalizedSourceWithLastDirectorySperator;
        }

        /// <summary>
        ///     Checks is the file <paramref name="path" /> is opened.
        /// </summary>
        public static bool IsOpen(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only checks the characters against Path.GetInvalidFileNameChars, so a name containing a
        /// directory separator is invalid.
        /// </summary>
        public static bool IsValidFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        public static string RemoveLastSeparator(string path)
        {
            return RemoveLastSeparator(path, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Removes exactly one trailing separator: C:\a\ becomes C:\a, while C:\a\\ becomes C:\a\.
        /// </summary>
        public static string RemoveLastSeparator(string path, char directorySeparator)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            if (path.EndsWith(directorySeparator.ToString(CultureInfo.InvariantCulture)))
                return path.Substring(0, path.Length - 1);

            return path;
        }

        public static bool TryExists(string path)
        {
            try
            {
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
