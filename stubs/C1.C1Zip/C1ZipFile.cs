// Stand-in for ComponentOne's C1ZipFile (not served by any registry): an archive in a file or a stream, read and
// changed through System.IO.Compression. Each change is written at once, or, between OpenBatch and CloseBatch,
// once at the end.
using System;
using System.IO;
using System.IO.Compression;

namespace C1.C1Zip
{
    public delegate void ZipProgressEventHandler(object sender, ZipProgressEventArgs e);

    /// <summary>
    /// Only the entry name is passed here, while ComponentOne's ZipProgressEventArgs also reports
    /// the file length and position and has a Cancel flag, so in this stub a Progress handler can
    /// neither follow the bytes nor stop the operation.
    /// </summary>
    public class ZipProgressEventArgs : EventArgs
    {
        public ZipProgressEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// Entries are written with ZipArchive's default compression and no encryption, while
    /// ComponentOne's C1ZipFile has CompressionLevel and Password properties to set both.
    /// </summary>
    public class C1ZipFile : IDisposable
    {
        private string _path;
        private Stream _stream;
        private ZipArchive _batch;

        public C1ZipFile()
        {
            Entries = new C1ZipEntryCollection(this);
        }

        public C1ZipFile(string fileName) : this()
        {
            Open(fileName);
        }

        public event ZipProgressEventHandler Progress;

        public C1ZipEntryCollection Entries { get; }

        /// <summary>
        /// Creates an empty archive file (replacing one there) and opens it.
        /// </summary>
        public void Create(string fileName)
        {
            Close();
            using (var file = File.Create(fileName))
            {
                WriteEmpty(file);
            }
            _path = fileName;
        }

        /// <summary>
        /// Writes an empty archive into <paramref name="stream"/> (dropping what it held) and opens it there.
        /// </summary>
        public void Create(Stream stream)
        {
            Close();
            stream.SetLength(0);
            WriteEmpty(stream);
            _stream = stream;
        }

        public void Open(string fileName)
        {
            Close();
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("Zip file not found.", fileName);
            }
            _path = fileName;
        }

        public void Open(Stream stream)
        {
            Close();
            _stream = stream;
        }

        public void OpenBatch()
        {
            _batch = _batch ?? OpenArchive(true);
        }

        public void CloseBatch()
        {
            _batch?.Dispose();
            _batch = null;
            Entries.Forget();
        }

        public void Close()
        {
            CloseBatch();
            _path = null;
            _stream = null;
        }

        public void Dispose() => Close();

        private static void WriteEmpty(Stream stream)
        {
            using (new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
            }
        }

        internal ZipArchive OpenArchive(bool update)
        {
            if (_batch != null)
            {
                return _batch;
            }
            if (_path == null && _stream == null)
            {
                throw new InvalidOperationException("No zip file is open.");
            }

            var stream = _stream ?? (update ? new FileStream(_path, FileMode.Open, FileAccess.ReadWrite) : (Stream)File.OpenRead(_path));
            stream.Position = 0;
            return new ZipArchive(stream, update ? ZipArchiveMode.Update : ZipArchiveMode.Read, _stream != null);
        }

        internal void Use(bool update, Action<ZipArchive> action)
        {
            var archive = OpenArchive(update);
            try
            {
                action(archive);
            }
            finally
            {
                if (archive != _batch)
                {
                    archive.Dispose();
                }
                if (update)
                {
                    Entries.Forget();
                }
            }
        }

        /// <summary>
        /// The whole archive as bytes, as last written.
        /// </summary>
        internal byte[] ReadAll()
        {
            if (_path != null)
            {
                return File.ReadAllBytes(_path);
            }
            var copy = new MemoryStream();
            _stream.Position = 0;
            _stream.CopyTo(copy);
            return copy.ToArray();
        }

        internal void OnProgress(string fileName) => Progress?.Invoke(this, new ZipProgressEventArgs(fileName));
    }
}
