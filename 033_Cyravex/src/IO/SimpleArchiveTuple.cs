/*
 * Pairs an archive path with a byte buffer and its size.
 */
using System;

namespace Cyravex.IO
{
	public struct SimpleArchiveTuple
	{
		public string Path;
		public int BufferSize;
		public byte[] Buffer;
	}
}
