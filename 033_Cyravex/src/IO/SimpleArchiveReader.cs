/*
 * Reads archive entries in the order SimpleArchiveWriter stores them: a length-prefixed path, a
 * 32-bit size, then that many bytes.
 */
using System.IO;

namespace Cyravex.IO
{
    public class SimpleArchiveReader
    {
        private readonly BinaryReader _reader;

        public SimpleArchiveReader(Stream stream)
        {
            _reader = new BinaryReader(stream);
        }
        /// <summary>
        /// Fills tuple in place and returns false once the stream ends before a path or size can be
        /// read.
        /// </summary>
        public bool Read(ref SimpleArchiveTuple tuple)
        {
            try
            {
                tuple.Path = _reader.ReadString();
                tuple.BufferSize = _reader.ReadInt32();
                tuple.Buffer = _reader.ReadBytes(tuple.BufferSize);

                return true;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

    }
}
