/*
 * Does the file work of the update. It hashes every file under an app root into a map from
 * relative path to hash, compares two such maps into per-file add, modify and remove actions,
 * finds the root folder of a release, and reads or writes JSON and XML data files. Read and write
 * failures are rethrown as UpdateException, with the original exception as the inner one.
 */
using Cyravex.Collections;
using Cyravex.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public static class UpdateHelper
    {
        #region Public Methods

        /// <summary>
        /// Walks the old map and classifies each key, removing from newFileStock every key it also
        /// finds there. The caller's dictionary is therefore changed and must be writable.
        /// Unchanged files get no entry. Example: old {a:1, b:2, c:3} and new {a:1, b:5, d:7} give
        /// b Modified, c Remove and d Add.
        /// </summary>
        public static IDictionary<string, FileActions> Compare(IDictionary<string, ulong> oldFileStock, IDictionary<string, ulong> newFileStock)
        {
            var modifiedFiles = new Dictionary<string, FileActions>();

            foreach (var oldFile in oldFileStock)
            {
                if (!newFileStock.ContainsKey(oldFile.Key))
                {
                    modifiedFiles.Add(oldFile.Key, FileActions.Remove);
                    continue;
                }

                var newHashValue = newFileStock[oldFile.Key];
                if (oldFile.Value == newHashValue)
                {
                    newFileStock.Remove(oldFile.Key);
                    continue;
                }

                modifiedFiles.Add(oldFile.Key, FileActions.Modified);
                newFileStock.Remove(oldFile.Key);
            }

            // Keys left here are absent from the old map, so these Adds cannot collide with keys
            // added above.
            newFileStock.ForEach(newFile => { modifiedFiles.Add(newFile.Key, FileActions.Add); });

            return modifiedFiles;
        }

        /// <summary>
        /// Wraps the path in double quotes so that a path with spaces stays one command-line
        /// argument.
        /// </summary>
        public static string EscapePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            return string.Format("\"{0}\"", filePath);
        }

        /// <summary>
        /// Returns the folder of the file with the shortest directory path, which is the shallowest
        /// folder holding any file. For release\App\a.dll and release\App\bin\b.dll that is
        /// release\App. Returns null when the tree has no files.
        /// </summary>
        public static string GetAppRootPath(string releasePath)
        {
            if (string.IsNullOrEmpty(releasePath))
                throw new ArgumentNullException("releasePath");

            return Directory.GetFiles(releasePath, "*.*", SearchOption.AllDirectories)
                .Select(file => new System.IO.FileInfo(file))
                .OrderBy(file => file.DirectoryName?.Length)
                .FirstOrDefault()
                ?.DirectoryName;
        }

        public static IDictionary<string, ulong> GetFilesInfos(string appRootPath, Action<double> progressCallback = null)
        {
            // The trailing separator makes the root URI a directory. MakeRelativeUri then yields
            // paths below it, rather than paths that start with the root folder's name.
            appRootPath = PathHelper.AddLastSeparator(appRootPath);

            var fileNames = Directory.GetFiles(appRootPath, "*.*", SearchOption.AllDirectories)
                .Where(file => !IsExcluded(file)).ToList();

            var filesInfos = new Dictionary<string, ulong>();
            int tmpAmount = 0;
            foreach (var fileName in fileNames)
            {
                tmpAmount++;
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // The hash is the first 8 bytes of the MD5 digest read as a ulong.
                    var fileHash = BitConverter.ToUInt64(MD5.Create().ComputeHash(stream), 0);

                    var fileLocation = new Uri(fileName, UriKind.Absolute);
                    var rootDir = new Uri(appRootPath, UriKind.Absolute);

                    // Keys are relative URI paths with '/' separators, such as bin/app.dll.
                    filesInfos.Add(rootDir.MakeRelativeUri(fileLocation).ToString(), fileHash);
                }
                // Reports the fraction done after each file, ending at 1; the third of four files
                // reports 0.75. An empty tree reports nothing and returns an empty map.
                progressCallback?.Invoke((double) tmpAmount / fileNames.Count);
            }

            return filesInfos;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Compares the extension exactly, so the match is case-sensitive.
        /// </summary>
        private static bool IsExcluded(string fileName)
        {
            var ext = Path.GetExtension(fileName);
            return ext == FileConstants.Extensions.Tia ||
                   ext == FileConstants.Extensions.Log;
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// ArgumentNullException is thrown before the try, so only failures in opening and
        /// deserializing become UpdateException. The file must already exist.
        /// </summary>
        internal static T ReadJsonFileData<T>(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            try
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                using (var inputStream = new FileStream(filePath, FileMode.Open))
                {
                    var result = (T)serializer.ReadObject(inputStream);
                    inputStream.Close();
                    return result;
                }
            }
            catch (Exception exception)
            {
                throw new UpdateException(string.Format("Read xml data file '{0}' failed. Look at inner exception: {1}", filePath, exception),
                    exception);
            }
        }

        /// <summary>
        /// Follows the same contract as ReadJsonFileData, but uses XmlSerializer, which honors the
        /// XmlRoot and XmlElement names on the target type.
        /// </summary>
        internal static T ReadXmlFileData<T>(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var inputStream = new FileStream(filePath, FileMode.Open))
                {
                    var result = (T) serializer.Deserialize(inputStream);
                    inputStream.Close();
                    return result;
                }
            }
            catch (Exception exception)
            {
                throw new UpdateException(string.Format("Read xml data file '{0}' failed. Look at inner exception: {1}", filePath, exception),
                    exception);
            }
        }

        /// <summary>
        /// Creates the file or overwrites it. It either returns true or throws, and never returns
        /// false.
        /// </summary>
        public static bool WriteJsonFileData<T>(string filePath, T source)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            if (source == null)
                throw new ArgumentNullException("source");

            try
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                using (var fileStream = new FileStream(filePath, FileMode.Create))
                {
                    serializer.WriteObject(fileStream, source);
                }

                return true;
            }
            catch (Exception exception)
            {
                throw new UpdateException(string.Format("Write xml data file '{0}' failed. Look at inner exception: {1}", filePath, exception),
                    exception);
            }
        }

        #endregion Internal Methods
    }
}
