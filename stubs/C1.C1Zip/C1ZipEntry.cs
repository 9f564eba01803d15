// Stand-in for ComponentOne's C1ZipEntry and C1ZipEntryCollection (not served by any registry): entry names use "/"
// and are matched without regard to case; adding an entry of an existing name replaces it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace C1.C1Zip
{
    /// <summary>
    /// This stub gives an entry only FileName and Attributes, while ComponentOne's C1ZipEntry also
    /// reports the entry's compressed and uncompressed sizes, date, CRC-32 and comment.
    /// </summary>
    public class C1ZipEntry
    {
        private readonly C1ZipFile _zip;
        private readonly int _index;
        private readonly Func<int, uint> _storedCrc;

        internal C1ZipEntry(C1ZipFile zip, ZipArchiveEntry entry, int index, Func<int, uint> storedCrc)
        {
            _zip = zip;
            _index = index;
            _storedCrc = storedCrc;
            FileName = entry.FullName;
            var attributes = (FileAttributes)(entry.ExternalAttributes & 0xFF);
            if (FileName.EndsWith("/"))
            {
                attributes |= FileAttributes.Directory;
            }
            Attributes = attributes == 0 ? FileAttributes.Normal : attributes;
        }

        public string FileName { get; }

        public FileAttributes Attributes { get; }

        /// <summary>
        /// A copy of the entry's data, readable after the archive is closed.
        /// </summary>
        public Stream OpenReader()
        {
            var copy = new MemoryStream();
            _zip.Use(false, archive =>
            {
                using (var data = archive.GetEntry(FileName).Open())
                {
                    data.CopyTo(copy);
                }
            });
            copy.Position = 0;
            return copy;
        }

        /// <summary>
        /// Whether the data's CRC-32 equals the one the archive stores for the entry.
        /// </summary>
        public bool CheckCRC32()
        {
            using (var data = OpenReader())
            {
                return Crc32((MemoryStream)data) == _storedCrc(_index);
            }
        }

        private static uint Crc32(MemoryStream data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data.ToArray())
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public class C1ZipEntryCollection : IEnumerable<C1ZipEntry>
    {
        private readonly C1ZipFile _zip;
        private List<C1ZipEntry> _entries;
        private uint[] _storedCrcs;

        internal C1ZipEntryCollection(C1ZipFile zip)
        {
            _zip = zip;
        }

        public int Count => List().Count;

        public bool Contains(string name) => List().Any(entry => SameName(entry.FileName, name));

        /// <summary>
        /// Adds a file under its name alone, or a folder as an empty folder entry.
        /// </summary>
        public void Add(string fileName) => Add(fileName, 0);

        /// <summary>
        /// Adds a file (or an empty folder entry) under its name and the names of the <paramref name="pathLevels"/>
        /// folders above it, e.g. C:\a\b\c.txt with 1 as "b/c.txt".
        /// </summary>
        public void Add(string fileName, int pathLevels)
        {
            var parts = Path.GetFullPath(fileName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            Add(fileName, string.Join("/", parts.Skip(Math.Max(0, parts.Length - pathLevels - 1))));
        }

        public void Add(string fileName, string entryName)
        {
            _zip.Use(true, archive => AddFile(archive, fileName, entryName));
        }

        public void Add(Stream stream, string entryName)
        {
            _zip.Use(true, archive => AddData(archive, stream, entryName, DateTime.Now));
        }

        /// <summary>
        /// Adds the files of <paramref name="path"/> matching <paramref name="searchPattern"/> under their paths
        /// relative to it.
        /// </summary>
        public void AddFolder(string path, string searchPattern, bool includeSubfolders)
        {
            var root = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            _zip.Use(true, archive =>
            {
                foreach (var file in Directory.GetFiles(root, searchPattern, includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    AddFile(archive, file, file.Substring(root.Length + 1));
                }
            });
        }

        /// <summary>
        /// Writes every entry below <paramref name="path"/>, replacing files that are there.
        /// </summary>
        public void ExtractFolder(string path)
        {
            _zip.Use(false, archive =>
            {
                foreach (var entry in archive.Entries)
                {
                    var target = Path.Combine(path, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                    _zip.OnProgress(entry.FullName);
                }
            });
        }

        public IEnumerator<C1ZipEntry> GetEnumerator() => List().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Forget()
        {
            _entries = null;
            _storedCrcs = null;
        }

        private static bool SameName(string a, string b) => string.Equals(a.TrimEnd('/'), b.Replace('\\', '/').TrimEnd('/'), StringComparison.OrdinalIgnoreCase);

        private List<C1ZipEntry> List()
        {
            if (_entries == null)
            {
                var entries = new List<C1ZipEntry>();
                _zip.Use(false, archive => entries.AddRange(archive.Entries.Select((entry, index) => new C1ZipEntry(_zip, entry, index, StoredCrc))));
                _entries = entries;
            }
            return _entries;
        }

        // The CRC-32 of the index-th record of the central directory, which ZipArchive lists in the same order.
        private uint StoredCrc(int index)
        {
            if (_storedCrcs == null)
            {
                var data = _zip.ReadAll();
                var end = data.Length - 22;
                while (BitConverter.ToUInt32(data, end) != 0x06054b50)
                {
                    end--;
                }
                _storedCrcs = new uint[BitConverter.ToUInt16(data, end + 10)];
                var record = (int)BitConverter.ToUInt32(data, end + 16);
                for (var i = 0; i < _storedCrcs.Length; i++)
                {
                    _storedCrcs[i] = BitConverter.ToUInt32(data, record + 16);
                    record += 46 + BitConverter.ToUInt16(data, record + 28) + BitConverter.ToUInt16(data, record + 30) + BitConverter.ToUInt16(data, record + 32);
                }
            }
            return _storedCrcs[index];
        }

        private void AddFile(ZipArchive archive, string fileName, string entryName)
        {
            if (Directory.Exists(fileName))
            {
                AddData(archive, null, entryName.TrimEnd('/', '\\') + "/", Directory.GetLastWriteTime(fileName));
                return;
            }
            using (var file = File.OpenRead(fileName))
            {
                AddData(archive, file, entryName, File.GetLastWriteTime(fileName));
            }
        }

        private void AddData(ZipArchive archive, Stream data, string entryName, DateTime time)
        {
            entryName = entryName.Replace('\\', '/').TrimStart('/');
            foreach (var old in archive.Entries.Where(entry => SameName(entry.FullName, entryName)).ToList())
            {
                old.Delete();
            }
            var entry = archive.CreateEntry(entryName);
            entry.LastWriteTime = time;
            if (data != null)
            {
                using (var target = entry.Open())
                {
                    data.CopyTo(target);
                }
            }
            _zip.OnProgress(entryName);
        }
    }
}
