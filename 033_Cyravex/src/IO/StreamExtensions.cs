/*
 * Copies a stream into a newly created or truncated file, reporting progress through
 * PathHelper.CopyStream; source must support Length and is left open.
 */
using System;
using System.IO;

namespace Cyravex.IO
{
    public static class StreamExtensions
    {
        public static void ToFile(this Stream source, string targetPath, Action<double> progressCallback = null)
        {
            if (source == null) throw new ArgumentException("source");
            if (string.IsNullOrEmpty(targetPath)) throw new ArgumentException("targetPath");

            using (var fileStream = File.Create(targetPath))
            {
                PathHelper.CopyStream(source, fileStream, progressCallback);
            }
        }
    }
}
