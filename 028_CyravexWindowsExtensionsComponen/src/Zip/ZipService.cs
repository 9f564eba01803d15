/*
 * Wraps the C1Zip library to pack, update, copy, list and extract zip archives from plain paths or
 * from a ZipProperties object carrying archive path, sources, target and progress callbacks.
 * Public methods validate their input and hand off to private static helpers, each of which opens
 * a C1ZipFile, works on its entry collection and closes it in a finally block or using scope.
 * Extraction reads the whole archive into memory, checks every entry's CRC and rejects any entry
 * that resolves outside the target folder before writing anything. The update action comes from
 * the properties or else from the GetActionOnException callback, and is stored back on the
 * properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C1.C1Zip;
using Cyravex.Collections.Generic;
using Cyravex.IO.Zip;
using FileAttributes = System.IO.FileAttributes;

namespace Cyravex.Windows.Extensions.ComponentOne.Zip
{
  /// <summary>
  /// Provides access to all relevant data from an archive
  /// </summary>
  public class ZipService
    : IZipService
  {

    /// <summary>
    /// Appended by CreateUniqueArchiveName, so generated names always end in .zip whatever the
    /// original extension was.
    /// </summary>
    private const string ZipExtension = ".zip";

    /// <summary>
    /// Wrapper method to get the UI behavior at an exception
    /// </summary>
    public Func<ZipExceptionStatus, ZipActions> GetActionOnException { get; set; }

    /// <summary>
    /// Event is thrown, when the archive is changed.
    /// </summary>
    public event Action<string> ZipArchiveChanged;

    /// <summary>
    /// Adds the files of path, then descends into each subdirectory with pathLevel one higher, so
    /// the level grows by one per directory depth.
    /// </summary>
    private static void AddFilesRecursive(C1ZipEntryCollection entries, string path, int pathLevel)
    {
      var files = Directory.GetFiles(path);
      var directories = Directory.GetDirectories(path);
      foreach (var file in files)
      {
        entries.Add(file, pathLevel);
      }
      foreach (var directorie in directories)
      {
        // Recursion ends at directories that have no subdirectories.
        AddFilesRecursive(entries, directorie, pathLevel + 1);
      }
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ZipService()
    {
    }

    ///<summary>
    /// Add the given streams to the archive in the stream
    ///</summary>
    /// <param name="sourceZip">Stream of the current archive</param>
    ///<param name="files">key as file name, value stream</param> 
    public void AddFiles(MemoryStream sourceZip, Dictionary<string, Stream> files)
    {
      // files is not checked, so a null dictionary fails in the foreach instead of here.
      if (sourceZip == null) throw new ArgumentNullException("sourceZip");
      var zipFile = new C1ZipFile();
      try
      {
        // Opens the caller's existing archive stream, so the new entries are written into that
        // same stream rather than into a new archive.
        zipFile.Open(sourceZip);
        foreach (var entry in files)
        {
          zipFile.Entries.Add(entry.Value, entry.Key);
        }
      }
      finally
      {
        // Closing runs even when an add throws, so the library's hold on sourceZip is released in
        // every case.
        zipFile.Close();
      }
    }

    /// <summary>
    /// Copy an archive from one to another.
    /// </summary>
    /// <param name="settings">
    /// Archive source and target properties must be set.
    /// Optional, you can copy some files, set the source paths.
    /// </param>
    public void CopyArchive(ZipProperties settings)
    {
      // ArchivePath must name an existing file; an empty or missing path is reported as a
      // ZipException rather than an argument error.
      if (settings == null) throw new ArgumentNullException("settings");

      if (String.IsNullOrEmpty(settings.ArchivePath)
        || !File.Exists(settings.ArchivePath))
      {
        throw new ZipException("source zip path is invalid: " + settings.ArchivePath);
      }

      var sourceZip = new C1ZipFile();
      var targetZip = new C1ZipFile();
      try
      {
        // The target archive is created fresh on TargetStream, so anything already in that stream
        // is not kept as archive content.
        targetZip.Create(settings.TargetStream);
        sourceZip.Open(File.OpenRead(settings.ArchivePath));

        // The HashSet merges duplicate source paths, so a file asked for twice is copied once.
        var sourcePaths = new HashSet<string>(settings.SourcePaths);

        var sourceEntries = new List<C1ZipEntry>();
        // With no source paths given, every entry of the source archive is copied.
        if (!sourcePaths.Any())
        {
          sourceEntries.AddRange(sourceZip.Entries);
        }
        else
        {
          // Matching is exact and ordinal against the stored entry name, so path separators and
          // case must match the archive.
          sourceEntries.AddRange(sourceZip.Entries.Where(entry => sourcePaths.Contains(entry.FileName)));
        }
        foreach (var sourceEntry in sourceEntries)
        {
          var sourceStream = sourceEntry.OpenReader();
          // Entries are placed under ZipRootDirectory; for example, "backup" with entry
          // "docs/a.txt" gives "backup\docs/a.txt" on Windows.
          var targetFileName = Path.Combine(settings.ZipRootDirectory, sourceEntry.FileName);
          targetZip.Entries.Add(sourceStream, targetFileName);
        }
      }
      finally
      {
        // The source is closed before the target, and both are closed even if a copy step throws.
        sourceZip.Close();
        targetZip.Close();
      }
    }

    /// <summary>
    /// Returns the first free name of the form name(n).zip in the archive's folder, counting from
    /// 1; for example, "C:\out\data.zip" gives "C:\out\data(1).zip", or "data(2).zip" if that one
    /// exists.
    /// </summary>
    private static string CreateUniqueArchiveName(string archivePath)
    {
      var count = 1;
      while (true)
      {
        var name = Path.GetFileNameWithoutExtension(archivePath);

        var directory = Path.GetDirectoryName(archivePath);
        // GetDirectoryName returns null for a root path; the empty result then makes CreateArchiv
        // throw its "empty or null" ZipException.
        if (directory == null)
        {
          return String.Empty;
        }

        var folder = name + "(" + count + ")" + ZipExtension;
        var path = Path.Combine(directory, folder);
        if (File.Exists(path) == false)
        {
          return path;
        }
        count++;
      }
    }

    /// <summary>
    /// Returns true on success; every failure, including the checksum and outside-folder checks, is
    /// rethrown as a ZipException that wraps the original.
    /// </summary>
    private static bool ExtractArchive(string archivPath, string targetPath, Action<int, int> extractProgress)
    {
      try
      {
        using (var zipArchiv = new C1ZipFile())
        {
          if (Directory.Exists(targetPath) == false)
          {
            Directory.CreateDirectory(targetPath);
          }
          // The archive is read fully into memory, so the file on disk is not held open during
          // extraction.
          var bytes = File.ReadAllBytes(archivPath);
          zipArchiv.Open(new MemoryStream(bytes));
          if (extractProgress == null)
          {
            ExtractFolderContent(zipArchiv.Entries, targetPath);
          }
          else
          {
            // The progress total counts only non-directory entries.
            var sumUnpackCount = zipArchiv.Entries.Count(item => item.Attributes.HasFlag(FileAttributes.Directory) == false);
            var currentUnpackCount = 0;
            var currentFile = string.Empty;
            // The library can raise Progress several times for one file, so the count rises only
            // when the file name changes; events for a.txt, a.txt, b.txt report (1,N) then (2,N).
            ZipProgressEventHandler eventHandler = (sender, args) =>
            {
              if (currentFile == args.FileName) return;
              currentUnpackCount++;
              currentFile = args.FileName;
              extractProgress(currentUnpackCount, sumUnpackCount);
            };
            zipArchiv.Progress += eventHandler;
            ExtractFolderContent(zipArchiv.Entries, targetPath);
            // Unsubscribing keeps later operations on this instance from firing the callback; the
            // using block disposes it right after anyway.
            zipArchiv.Progress -= eventHandler;
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        throw new ZipException(String.Format("Extraction of an archive failed. Look at inner exception: {0}", ex), ex);
      }
    }

    /// <summary>
    /// Both checks run over all entries before ExtractFolder writes anything, so a bad archive
    /// leaves the target folder with nothing extracted.
    /// </summary>
    private static void ExtractFolderContent(C1ZipEntryCollection entries, string targetPath)
    {
      // True when any entry fails its CRC32 check, and that aborts the whole extraction.
      var verifyChecksums = entries.Any(entry => entry.CheckCRC32() == false);
      if (verifyChecksums)
      {
        throw new ZipException("Bad checksum");
      }
      EnsureEntriesInsideFolder(entries, targetPath);
      entries.ExtractFolder(targetPath);
    }

    private static void EnsureEntriesInsideFolder(C1ZipEntryCollection entries, string targetPath)
    {
      // The base path is normalised to end in exactly one separator, so "C:\out" does not also
      // accept "C:\outside\...".
      var basePath = Path.GetFullPath(targetPath)
        .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      foreach (var entry in entries)
      {
        // GetFullPath resolves ".." segments; an entry named "../x.txt" resolves above basePath
        // and fails the prefix test.
        var entryPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
        if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
        {
          throw new ZipException("Entry lies outside the target folder: " + entry.FileName);
        }
      }
    }

    /// <summary>
    /// Get the number of zipped items in the archive. If the given path is invalid, then -1 is returned
    /// </summary>
    /// <param name="settings">archive with given properties</param>
    /// <returns>Count of all archived items</returns>
    public int GetArchivContentCount(ZipProperties settings)
    {
      if (settings == null) throw new ArgumentNullException("settings");
      int count;
      // An empty or missing archive path gives -1 instead of an exception.
      if (!String.IsNullOrEmpty(settings.ArchivePath) && File.Exists(settings.ArchivePath))
      {
        using (var zip = new C1ZipFile(settings.ArchivePath))
        {
          // Counts every entry in the collection, without telling files and folders apart.
          count = zip.Entries.Count;
        }
      }
      else
      {
        return -1;
      }
      return count;
    }

    /// <summary>
    /// Get all paths from archive content
    /// </summary>
    /// <param name="archivePath">Path to archive</param>
    /// <returns>Path of all files</returns>
    public IEnumerable<string> GetArchiveContent(string archivePath)
    {
      if (String.IsNullOrEmpty(archivePath)) throw new ArgumentNullException("archivePath");

      // An empty filter returns every entry; only the names are handed back.
      var content = GetArchiveContentInternal(archivePath, new List<string>());
      return content.Keys;
    }

    /// <summary>
    /// Return filenames as key and zip streams as value
    /// </summary>
    /// <param name="archivePath">Path to archive</param>
    /// <param name="preferredPaths">filter by paths</param>
    /// <returns>Dictionary of filenames and the corresponding data</returns>
    public Dictionary<string, Stream> GetArchiveContentInternal(string archivePath, IEnumerable<string> preferredPaths)
    {
      if (String.IsNullOrEmpty(archivePath)) throw new ArgumentNullException("archivePath");
      var zipArchiv = new C1ZipFile();
      var archivContent = new Dictionary<string, Stream>();

      try
      {
        // Reading the bytes first means the archive file is not held open by the library.
        var bytes = File.ReadAllBytes(archivePath);
        zipArchiv.Open(new MemoryStream(bytes));

        // A null filter is treated like an empty one, so all entries are returned.
        var paths = preferredPaths?.ToList() ?? new List<string>();

        if (paths.Any() == false)
        {
          // ToDictionary throws if two entries share a FileName.
          archivContent.AddRange(zipArchiv.Entries.ToDictionary(entry => entry.FileName, entry => entry.OpenReader()), true);
        }
        else
        {
          // Filtering uses exact List.Contains comparison against entry names.
          archivContent.AddRange(
            zipArchiv.Entries.Where(entry => paths.Contains(entry.FileName))
              .ToDictionary(entry => entry.FileName, entry => entry.OpenReader()), true);
        }
      }
      finally
      {
        zipArchiv.Close();
      }
      return archivContent;
    }

    /// <summary>
    /// Prefers an action already set on properties, otherwise asks GetActionOnException; with
    /// neither, or a callback returning null, it throws.
    /// </summary>
    private ZipActions GetZipAction(ZipProperties properties, ZipExceptionStatus status)
    {
      if (properties == null) throw new ArgumentNullException("properties");
      var action = properties.ZipAction ?? GetActionOnException?.Invoke(status);
      if (action == null) throw new ZipException("no zip action defined");
      // Storing the chosen action on properties means a later call with the same object skips the
      // callback.
      properties.ZipAction = action;
      return properties.ZipAction.Value;
    }

    /// <summary>
    /// Pack the given source paths into an archive
    /// </summary>
    public bool PackArchive(string archivePath, bool overrideExistingsItems, params string[] sourcePaths)
    {
      // An empty archive path gives false rather than an exception.
      if (String.IsNullOrEmpty(archivePath)) return false;
      if (sourcePaths.Any())
      {
        // Overwrites the archive when asked to, or when no file exists yet at that path.
        if (overrideExistingsItems || !File.Exists(archivePath))
        {
          return CreateArchiv(archivePath, sourcePaths, null);
        }
        // Otherwise the existing archive is kept and a numbered sibling such as data(1).zip is
        // created.
        return CreateArchiv(CreateUniqueArchiveName(archivePath), sourcePaths, null);
      }
      // With no source paths, an existing file counts as success and is left unchanged.
      if (File.Exists(archivePath)) return true;
      // Creates a zero-length file at the path and releases its handle at once.
      File.Create(archivePath).Dispose();
      return true;
    }

    /// <summary>
    /// Pack directly into an archive
    /// </summary>
    public bool PackArchive(ZipProperties properties)
    {
      if (properties == null) throw new ArgumentNullException("properties");

      // A target stream takes precedence, and the pack parameter check is skipped on this path.
      if (properties.TargetStream != null)
      {
        return ZipArchive(properties.TargetStream, properties);
      }

      if (properties.CheckPackParameters() == false)
      {
        // A failed parameter check is reported as ArgumentNullException even though properties
        // itself is not null.
        throw new ArgumentNullException("properties");
      }

      // The pack progress callback is passed through only on this path; the stream path reports no
      // progress.
      return CreateArchiv(properties.ArchivePath, properties.SourcePaths, properties.ProgressPack);
    }

    /// <summary>
    /// Pack the source paths and the content of their directories into an archive
    /// </summary>
    public bool PackArchiveRecursively(ZipProperties properties)
    {
      if (properties == null || properties.CheckPackParameters() == false)
      {
        throw new ArgumentNullException("properties");
      }
      // Source paths may mix files and directories; directories are walked to all depths.
      return ZipArchiveRecursively(properties.ArchivePath, properties.SourcePaths);
    }

    private void RaiseZipArchivChanged(string archivPath)
    {
      // The handler is copied to a local so a subscriber removed between the null check and the
      // call cannot cause a NullReferenceException.
      var archivChanged = ZipArchiveChanged;
      if (archivChanged != null)
      {
        archivChanged(archivPath);
      }
    }

    /// <summary>
    /// Extract an archive into the target path
    /// </summary>
    public bool UnpackArchive(string archivePath, bool overrideExistingsItems, string targetPath)
    {
      // Returns false, without throwing, for a missing archive or an empty target.
      if (File.Exists(archivePath) == false) return false;
      if (String.IsNullOrEmpty(targetPath)) return false;

      // Without overwrite, or with a new target, files are extracted on top of whatever the target
      // already holds.
      if (Directory.Exists(targetPath) == false || overrideExistingsItems == false)
      {
        return ExtractArchive(archivePath, targetPath, null);
      }

      // Null when the archive sits at a drive root; the target is then left uncleared.
      var path = Path.GetDirectoryName(archivePath);
      // A target holding the archive, in its own folder or any folder below, is never cleared,
      // since deleting it would remove the archive before extraction.
      if (path == null || Path.GetFullPath(archivePath).StartsWith(Path.GetFullPath(targetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
      {
        return ExtractArchive(archivePath, targetPath, null);
      }

      // Removes the old target and all its contents, then recreates it empty so extraction starts
      // from a clean folder.
      Directory.Delete(targetPath, true);
      Directory.CreateDirectory(targetPath);

      return ExtractArchive(archivePath, targetPath, null);
    }

    /// <summary>
    /// Extract the archive into the target path of the settings
    /// </summary>
    /// <param name="properties">Archive settings with defined archive path</param>
    /// <returns><c>true</c> if the archive was extracted</returns>
    public bool UnpackArchive(ZipProperties properties)
    {
      if (properties == null || properties.CheckUnpackParameters() == false)
      {
        throw new ArgumentNullException("properties");
      }
      // Only this overload forwards an unpack progress callback.
      return ExtractArchive(properties.ArchivePath, properties.TargetPath, properties.ProgressUnpack);
    }

    /// <summary>
    /// Update the archive with the source files according to the zip action
    /// </summary>
    /// <returns><c>true</c> if the archive exists afterwards</returns>
    public bool UpdateArchive(ZipProperties properties)
    {
      if (properties == null || properties.CheckUpdateParameters() == false)
      {
        throw new ArgumentNullException("properties");
      }
      // Passes status value 0, and it is used only when properties carry no action of their own.
      var action = GetZipAction(properties, 0);
      // SourceAndTargetPaths maps each file on disk to its entry name inside the archive.
      return ZipArchive(properties.ArchivePath, action, properties.SourceAndTargetPaths);
    }

    private bool ZipArchive(Stream targetStream, ZipProperties properties)
    {
      if (targetStream == null) throw new ArgumentNullException("targetStream");
      if (properties == null) throw new ArgumentNullException("properties");
      var zipArchiv = new C1ZipFile();
      try
      {
        // Writes a new archive into the given stream.
        zipArchiv.Create(targetStream);
        // Files from disk are added first, then the named streams, each under its dictionary key
        // as the entry name.
        foreach (var sourcePath in properties.SourcePaths)
        {
          zipArchiv.Entries.Add(sourcePath);
        }
        foreach (var sourceStream in properties.SourceStreams)
        {
          zipArchiv.Entries.Add(sourceStream.Value, sourceStream.Key);
        }
      }
      finally
      {
        zipArchiv.Close();
      }
      // Returns true whenever no exception was raised; there is no file to check on the stream
      // path.
      return true;
    }

    /// <summary>
    /// Packs only the folder of the first source path, taking every file below it, instead of the
    /// listed paths one by one.
    /// </summary>
    private static bool CreateArchiv(string archivPath, IEnumerable<string> sourcePaths,
      Action<int, int> createProgress)
    {
      if (String.IsNullOrEmpty(archivPath))
      {
        throw new ZipException("Zip-Archive is empty or null.");
      }
      var directory = Path.GetDirectoryName(archivPath);
      // A root-only archive path yields no directory, so false is returned.
      if (directory == null) return false;
      if (Directory.Exists(directory) == false)
      {
        Directory.CreateDirectory(directory);
      }
      // A null source list is treated as empty.
      var sourcePathList = ((sourcePaths != null) ? sourcePaths.ToList() : null) 
        ?? new List<string>();

      //nur für masterdirectory
      var masterDirectory = sourcePathList.Select(sourcePath => new FileInfo(sourcePath).DirectoryName)
        .Distinct()
        .FirstOrDefault();

      //daten schreiben
      try
      {
        using (var zipArchiv = new C1ZipFile())
        {
          // Create writes a new archive file at archivPath, replacing any file already there.
          zipArchiv.Create(archivPath);
          zipArchiv.OpenBatch();

          Action<C1ZipFile> addToZipArchiv = zipArchiv1 =>
          {
            // With no source paths masterDirectory is null and nothing is added, which leaves an
            // empty archive.
            if (Directory.Exists(masterDirectory))
            {
              // Adds every file under masterDirectory with the "*.*" filter, including subfolders
              // because of the true flag.
              zipArchiv1.Entries.AddFolder(masterDirectory, "*.*", true);
            }
          };

          if (createProgress == null)
          {
            addToZipArchiv(zipArchiv);
          }
          else
          {
            // The progress total is the number of source paths given.
            int sumPackCount = sourcePathList.Count;
            int currentPackCount = 0;
            string currentFile = string.Empty;
            // Counts a step only when the file name changes, the same way ExtractArchive does.
            ZipProgressEventHandler eventHandler = (sender, args) =>
            {
              if (currentFile == args.FileName) return;
              ++currentPackCount;
              currentFile = args.FileName;
              createProgress(currentPackCount, sumPackCount);
            };
            zipArchiv.Progress += eventHandler;
            addToZipArchiv(zipArchiv);
            zipArchiv.Progress -= eventHandler;
          }
        }
        // Success means the archive file exists once the archive has been disposed.
        return File.Exists(archivPath);
      }
      catch (Exception ex)
      {
        // The inner exception's text goes into the message and the exception itself is kept as
        // InnerException.
        throw new ZipException(String.Format("Creation of an archive failed. Look at inner exception: {0}", ex), ex);
      }
    }

    /// <summary>
    /// Applies one action to every source/target pair: Add always adds, Update only replaces
    /// entries already present, AddNew only adds absent ones, and any other value adds nothing.
    /// </summary>
    private static bool ZipArchive(string archivPath, ZipActions zipAction,
      IDictionary<string, string> sourceAndTargetPaths)
    {
      if (String.IsNullOrEmpty(archivPath))
      {
        throw new ZipException("Zip-Archive is empty or null.");
      }

      // Updating needs an existing archive; a missing file is a ZipException, not a false result.
      if (!File.Exists(archivPath))
      {
        throw new ZipException("Zip-Archive does not exist at " + archivPath);
      }

      var zipArchiv = new C1ZipFile();
      try
      {
        zipArchiv.Open(archivPath);
        // OpenBatch is paired with CloseBatch in the finally block, so the batch is ended even
        // when an add throws.
        zipArchiv.OpenBatch();

        foreach (var sourceAndTargetPath in sourceAndTargetPaths)
        {
          // The copy with forward slashes is used only for the existence lookups, so a target
          // given with backslashes still matches entries stored with '/'.
          var targetPath = sourceAndTargetPath.Value.Replace("\\", "/");
          if (zipAction == ZipActions.Add)
          {
            zipArchiv.Entries.Add(sourceAndTargetPath.Key, sourceAndTargetPath.Value);
          }
          else if (zipArchiv.Entries.Contains(targetPath) && zipAction == ZipActions.Update)
          {
            zipArchiv.Entries.Add(sourceAndTargetPath.Key, sourceAndTargetPath.Value);
          }
          else if (!zipArchiv.Entries.Contains(targetPath) && zipAction == ZipActions.AddNew)
          {
            zipArchiv.Entries.Add(sourceAndTargetPath.Key, sourceAndTargetPath.Value);
          }
        }
      }
      finally
      {
        zipArchiv.CloseBatch();
        zipArchiv.Close();
      }
      // Reports whether the archive file still exists after closing.
      return File.Exists(archivPath);
    }

    private static bool ZipArchiveRecursively(string archivPath, IEnumerable<string> sourcePaths)
    {
      if (String.IsNullOrEmpty(archivPath))
      {
        throw new ZipException("Zip-Archive is empty or null.");
      }

      // As in CreateArchiv, a root-only path returns false and a missing parent folder is created.
      var directory = Path.GetDirectoryName(archivPath);
      if (directory == null) return false;
      if (Directory.Exists(directory) == false)
      {
        Directory.CreateDirectory(directory);
      }
      var zipArchiv = new C1ZipFile();
      try
      {
        zipArchiv.Create(archivPath);

        foreach (var sourcePath in sourcePaths)
        {
          // A plain file goes in as one entry; any other path is treated as a directory.
          if (File.Exists(sourcePath))
          {
            zipArchiv.Entries.Add(sourcePath);
          }
          else
          {
            zipArchiv.Entries.Add(sourcePath);
            // Files directly inside the directory get level 1, and files in each deeper
            // subdirectory one more.
            AddFilesRecursive(zipArchiv.Entries, sourcePath, 1);
          }
        }
      }
      finally
      {
        zipArchiv.Close();
      }

      return File.Exists(archivPath);
    }
  }
}
