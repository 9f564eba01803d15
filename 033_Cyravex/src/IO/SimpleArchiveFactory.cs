/*
 * Builds an archive entry; buffersize must equal buffer.Length, since the reader reads exactly
 * that many bytes.
 */
namespace Cyravex.IO
{
    public class SimpleArchiveFactory
    {
        public static SimpleArchiveTuple CreateTuple(string path, byte[] buffer, int buffersize)
        {
            return new SimpleArchiveTuple
            {
                Path = path,
                BufferSize = buffersize,
                Buffer = buffer
            };
        }
    }
}
