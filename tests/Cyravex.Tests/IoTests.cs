/*
 * Exercises the IO helpers against real temporary files: directory checks, recursive copying,
 * extraction of a simple archive, and CSV reading with and without the parser. Each test that
 * touches disk builds its own GUID-named folder or temp file and deletes it in a finally block, so
 * no test depends on another's leftovers.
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
            // A fresh GUID name gives a path that almost surely doesn't exist, and nothing is
            // created for it.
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
            Directory.CreateDirectory(inner);
            File.WriteAllText(Path.Combine(inner, "f.txt"), "x");
            try
            {
                // The copy must swap only the leading source prefix for the target. The folder at
                // source + source should land at target + source; its second copy of the source
                // path must not be replaced as well.
                DirectoryHelper.CopyAll(source, target);

                Assert.True(File.Exists(Path.Combine(target + source, "f.txt")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Extract_WritesNoEntryOutsideTheDestination()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var destination = Path.Combine(root, "d");
            var stream = new MemoryStream();
            var writer = new SimpleArchiveWriter(stream);
            writer.Write(SimpleArchiveFactory.CreateTuple("sub\\in.txt", new byte[] { 1 }, 1));
            // The second entry's relative name climbs one level out of the destination, and it
            // comes after an entry that stays inside.
            writer.Write(SimpleArchiveFactory.CreateTuple("..\\out.txt", new byte[] { 2 }, 1));
            stream.Position = 0;
            try
            {
                // Extraction throws on the escaping entry. The asserts after it check that the
                // earlier entry is already on disk and that nothing reached root.
                Assert.Throws<SimpleArchiveHelperException>(() => new SimpleArchive().Extract(stream, destination));

                Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(destination, "sub", "in.txt")));
                Assert.False(File.Exists(Path.Combine(root, "out.txt")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void CsvReader_WithoutHeader_KeepsTheFirstLineAsData()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "a;1\r\nb;\"2;3\"\r\n");
            try
            {
                // false means there is no header row, so the first line "a;1" must count as data.
                var reader = CsvReader.CreateCsvReader(file, false);
                var table = reader.GetCsvContent();
                var parsed = reader.GetCsvContentFromCsvParser();

                // The plain table gets generated column names and one row here. The parser path
                // returns both lines and keeps the quoted "2;3" as a single field.
                Assert.Equal("Column1", table.Columns[0].ColumnName);
                Assert.Single(table.Rows);
                Assert.Equal("a", table.Rows[0][0]);
                Assert.Equal(2, parsed.Rows.Count);
                Assert.Equal("a", parsed.Rows[0][0]);
                Assert.Equal("2;3", parsed.Rows[1][1]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
