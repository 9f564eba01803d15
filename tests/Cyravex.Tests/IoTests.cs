/*
 * Checks two DirectoryHelper behaviours on temp folders with random names: a missing path is not a
 * directory, and CopyAll rewrites only the leading source path of each path it copies.
 */
using System;
using System.IO;
using Cyravex.IO;
using Xunit;

namespace Cyravex.Tests
{
    public class IoTests
    {
        [Fact]
        public void IsDirectory_OfAMissingPath_IsFalse()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            Assert.False(DirectoryHelper.IsDirectory(missing));
        }

        [Fact]
        public void CopyAll_ReplacesOnlyTheLeadingSourcePath()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var source = Path.Combine(root, "q");
            var target = Path.Combine(root, "t");
            // A folder inside the source whose path repeats the source path.
            var inner = source + source;
            // CreateDirectory also creates source and root along the way.
            Directory.CreateDirectory(inner);
            File.WriteAllText(Path.Combine(inner, "f.txt"), "x");
            try
            {
                DirectoryHelper.CopyAll(source, target);

                // The file lands under target followed by the inner repetition of source, so only
                // the leading occurrence of source was replaced.
                Assert.True(File.Exists(Path.Combine(target + source, "f.txt")));
            }
            finally
            {
                // Runs in finally so the temp tree is removed even when the assertion fails.
                Directory.Delete(root, true);
            }
        }
    }
}
