/*
 * Combines SimpleArchive with gzip: the archive is built in, or extracted from, a temporary file
 * that is deleted afterwards.
 */
using System.IO;

namespace Cyravex.IO
{
    public class SimpleArchiveHelper
    {
        public const int MaxBufferSize = 65536;

        /// <summary>
        /// Archives path with absolute entry paths, rewinds the temporary file and compresses it
        /// into archiveFile; Compress closes outStream when it disposes its gzip stream.
        /// </summary>
        public static void CreateAndCompress(SimpleArchive sa, string archiveFile, string path)
        {
            var tempFile = Path.GetTempFileName();
            using (var inStream = File.Create(tempFile))
            {
                sa.Create(inStream, path, "*.*", false);
                inStream.Position = 0;
                var outStream = File.Create(archiveFile);
                GZipHelper.Compress(inStream, outStream, MaxBufferSize);
            }
            File.Delete(tempFile);
        }

        /// <summary>
        /// Decompresses into a temporary file, rewinds it and extracts the entries from there.
        /// </summary>
        public static void DecompressAndExtract(SimpleArchive sa, string archiveFile, string destinationPath)
        {
            var f = new System.IO.FileInfo(archiveFile);
            var info = new System.IO.FileInfo(Path.GetTempFileName());
            using (FileStream outStream = info.Create())
            {
                using (FileStream inStream = f.OpenRead())
                {
                    GZipHelper.Decompress(inStream, outStream);
                }
                outStream.Position = 0;
                sa.Extract(outStream, destinationPath);
            }
            File.Delete(info.FullName);
        }
    }
}
