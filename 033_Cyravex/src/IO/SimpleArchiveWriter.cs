/*
 * Appends archive entries to a stream as a length-prefixed path, a 32-bit buffer size and the raw
 * bytes; CloseWriter also closes that stream.
 */
using System.IO;

namespace Cyravex.IO
{
    public class SimpleArchiveWriter
    {
        private readonly BinaryWriter _writer;

        public SimpleArchiveWriter(Stream stream)
        {
            _writer = new BinaryWriter(stream);
        }

        public void Write(SimpleArchiveTuple tuple)
        {
            _writer.Write(tuple.Path);
            _writer.Write(tuple.BufferSize);
            _writer.Write(tuple.Buffer);
        }

        public void CloseWriter()
        {
            _writer.Close();
        }
    }
}
