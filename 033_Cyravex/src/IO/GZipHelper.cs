/*
 * Wraps GZipStream to compress or decompress whole byte arrays in memory, or to copy between
 * streams. The stream overloads dispose the GZipStream they create, which also closes the stream
 * it wraps: outStream for Compress and inStream for Decompress.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Cyravex.IO
{
    public class GZipHelper
    {
        public static byte[] Compress(byte[] bytes)
        {
            using (var stream = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(stream, CompressionMode.Compress))
                {
                    gZipStream.Write(bytes, 0, bytes.Length);
                    // Closing the gzip stream flushes the remaining compressed data and footer;
                    // ToArray comes afterwards because a MemoryStream still allows it once closed.
                    gZipStream.Close();
                    return stream.ToArray();
                }
            }
        }


        public static void Compress(Stream inStream, Stream outStream, int maxBufferSize)
        {
            using (var gZipStream = new GZipStream(outStream, CompressionMode.Compress))
            using (var bufferedS = new BufferedStream(gZipStream, maxBufferSize))
                inStream.CopyTo(bufferedS);
        }

        public static byte[] Decompress(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                using (var gZipStream = new GZipStream(stream, CompressionMode.Decompress))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        var buffer = new byte[4096];
                        int read;

                        // Reads 4096-byte chunks until Read returns 0 at the end of the
                        // decompressed data.
                        while ((read = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
                            memoryStream.Write(buffer, 0, read);

                        return memoryStream.ToArray();
                    }
                }
            }
        }

        public static void Decompress(Stream inStream, Stream outStream)
        {
            using (var gZipStream = new GZipStream(inStream, CompressionMode.Decompress))
                gZipStream.CopyTo(outStream);
        }
    }
}
