/*
 * Packs files into a single archive stream and unpacks them again, with each entry stored as a
 * path plus its bytes. Create walks a directory or takes a single file, reads each file fully into
 * memory and hands it to SimpleArchiveWriter as a tuple. Extract and GetTableOfContents read the
 * tuples back lazily through SimpleArchiveReader, so the source stream must stay open until
 * enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyravex.IO
{
    public class SimpleArchive
    {
        public const string FileExtension = ".sa";

        public void Create(string archiveFile, string path, string searchPattern, bool useRelativePath)
        {
            if (string.IsNullOrEmpty(archiveFile))
                throw new ArgumentNullException("archiveFile");
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (string.IsNullOrEmpty(searchPattern))
                throw new ArgumentNullException("searchPattern");

            // The archive's parent folder is created first so File.Create does not fail on a
            // missing directory; a bare file name has no directory part and skips this.
            var tempDirectory = Path.GetDirectoryName(archiveFile);
            if (!string.IsNullOrEmpty(tempDirectory))
            {
                if (!Directory.Exists(tempDirectory))
                    DirectoryHelper.CreateDirectoryRecursively(tempDirectory, false);
            }

            using (var stream = CreateFile(archiveFile))
                Create(stream, path, searchPattern, useRelativePath);
        }

        public void Create(Stream stream, string path, string searchPattern, bool useRelativePath)
        {
            var archiveWriter = new SimpleArchiveWriter(stream);
            // For a directory, searchPattern filters the recursive file list; for a single file it
            // is ignored.
            if (DirectoryHelper.IsDirectory(path))
            {
                var files = DirectoryHelper.GetFilesRecursively(path, searchPattern);
                foreach (var file in files)
                    WriteFileToArchive(archiveWriter, file, useRelativePath);

                return;
            }

            WriteFileToArchive(archiveWriter, path, useRelativePath);
        }

        public Stream CreateFile(string archiveFile)
        {
            // The extension is appended only when missing, so "backup" becomes "backup.sa" and
            // "backup.sa" is left unchanged.
            if (!archiveFile.EndsWith(FileExtension))
                return File.Create(archiveFile + FileExtension);

            return File.Create(archiveFile);
        }

        public void Extract(string archiveFile, string destinationPath)
        {
            using (var file = File.OpenRead(archiveFile))
                Extract(file, destinationPath);
        }

        public void Extract(Stream stream, string destinationPath)
        {
            // An empty destination falls back to the current working directory.
            if (string.IsNullOrEmpty(destinationPath))
                destinationPath = ".";

            var entries = ReadTuples(stream);
            foreach (var tuple in entries)
                WriteFile(tuple, destinationPath);
        }

        public IEnumerable<string> GetTableOfContents(string archiveFile)
        {
            using (var reader = File.OpenRead(archiveFile))
                return ReadTuples(reader).Select(t => t.Path).ToList();
        }

        public IEnumerable<byte> ReadFile(string path)
        {
            // The file is opened only when enumeration starts and closed when it finishes; bytes
            // are read one at a time up to the stream's length.
            using (var reader = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                for (var pos = 0; pos < reader.BaseStream.Length; pos++)
                    yield return reader.ReadByte();
            }
        }

        public IEnumerable<SimpleArchiveTuple> ReadTuples(Stream stream)
        {
            var reader = new SimpleArchiveReader(stream);
            var tuple = new SimpleArchiveTuple();
            // The same tuple variable is refilled by each Read call, and the sequence ends when
            // Read returns false.
            while (reader.Read(ref tuple))
                yield return tuple;
        }

        public void WriteFile(SimpleArchiveTuple tuple, string destinationPath)
        {
            // Rooted entry paths are used as stored; relative ones are joined to the destination
            // with a backslash.
            string filePath = Path.IsPathRooted(tuple.Path) ? tuple.Path : string.Format("{0}\\{1}", destinationPath, tuple.Path);
            // The resolved path must begin with the destination plus a trailing separator, so an
            // entry such as "..\x" extracted into "out" resolves outside it and throws.
            if (!Path.GetFullPath(filePath).StartsWith(PathHelper.AddLastSeparator(Path.GetFullPath(destinationPath)), StringComparison.OrdinalIgnoreCase))
                throw new SimpleArchiveHelperException(string.Format("The archive entry {0} lies outside {1}.", tuple.Path, destinationPath));
            DirectoryHelper.CreateDirectoryRecursively(filePath, true);

            using (var file = File.Create(filePath))
            {
                var writer = new BinaryWriter(file);
                writer.Write(tuple.Buffer);
                writer.Close();
            }
        }

        protected void WriteFileToArchive(SimpleArchiveWriter archiveWriter, string path, bool useRelativePath)
        {
            SimpleArchiveTuple tuple;
            // The whole file is buffered, so memory use grows with file size.
            byte[] fileBytes = ReadFile(path).ToArray();
            var filename = path;
            if (useRelativePath)
            {
                var root = Path.GetPathRoot(path);
                if (!string.IsNullOrEmpty(root))
                    filename = PathHelper.GetRootPathDelta(root, path);
            }
            tuple = SimpleArchiveFactory.CreateTuple(filename, fileBytes, fileBytes.Length);
            archiveWriter.Write(tuple);
        }

    }
}
