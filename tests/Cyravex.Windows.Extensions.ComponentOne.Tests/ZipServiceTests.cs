/*
 * Tests ZipService on disk and in memory: packing files, folders and streams, unpacking with and
 * without override, reading entry names and contents, copying chosen entries under a new root, and
 * updating an archive. xUnit creates a new instance for each test, so each test gets its own
 * GUID-named folder, made in the constructor and deleted in Dispose. Write, At, Content and Text
 * are shorthands inside that folder for writing files, building paths, reading entries as text,
 * and making UTF-8 streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cyravex.IO.Zip;
using Cyravex.Windows.Extensions.ComponentOne.Zip;
using Xunit;

namespace Cyravex.Windows.Extensions.ComponentOne.Tests
{
    public class ZipServiceTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "zip" + Guid.NewGuid().ToString("N"));
        private readonly ZipService _service = new ZipService();

        public ZipServiceTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Creates any missing parent folders first, so names like "in/sub/b.txt" work, and returns
        /// the full path.
        /// </summary>
        private string Write(string name, string text = "x")
        {
            var path = Path.Combine(_root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private string At(string name) => Path.Combine(_root, name);

        /// <summary>
        /// Maps each entry the filter selects (all entries when null) to its text, keyed by entry
        /// name.
        /// </summary>
        private Dictionary<string, string> Content(string archive, IEnumerable<string> filter = null) =>
            _service.GetArchiveContentInternal(archive, filter).ToDictionary(e => e.Key, e => new StreamReader(e.Value).ReadToEnd());

        private static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void PacksTheSourceFolderAndUnpacksIt()
        {
            var first = Write("in/a.txt", "alpha");
            Write("in/sub/b.txt", "beta");
            var progress = new List<string>();

            // Only in/a.txt is named, yet the unpacked output also holds sub/b.txt, so naming a
            // file packs the contents of its folder.
            Assert.True(_service.PackArchive(new ZipProperties(At("out/data.zip"), new[] { first })));
            // The progress callback gets the entry number and the total, here 1/2 and then 2/2.
            Assert.True(_service.UnpackArchive(new ZipProperties(At("out/data.zip"), At("x")) { ProgressUnpack = (n, all) => progress.Add(n + "/" + all) }));

            Assert.Equal("alpha", File.ReadAllText(At("x/a.txt")));
            Assert.Equal("beta", File.ReadAllText(At("x/sub/b.txt")));
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
        }

        [Fact]
        public void PackingWithoutOverrideKeepsTheArchiveAndWritesTheNextFreeName()
        {
            var source = Write("in/a.txt");
            var archive = At("data.zip");

            // An empty archive path returns false rather than throwing.
            Assert.False(_service.PackArchive("", false, source));
            Assert.True(_service.PackArchive(archive, false)); // no sources: an empty file only
            // Without override, the existing data.zip keeps its zero length and each new pack goes
            // to a free numbered name; the third pack is read back from data(2).zip.
            Assert.True(_service.PackArchive(archive, false, source));
            Assert.True(_service.PackArchive(archive, false, source));
            Assert.Equal(0, new FileInfo(archive).Length);
            Assert.Equal(new[] { "a.txt" }, _service.GetArchiveContent(At("data(2).zip")));

            // With override the file itself is replaced, so it now holds one entry. A missing
            // archive counts as -1.
            Assert.True(_service.PackArchive(archive, true, source));
            Assert.Equal(1, _service.GetArchivContentCount(new ZipProperties(archive, At("x"))));
            Assert.Equal(-1, _service.GetArchivContentCount(new ZipProperties(At("none.zip"), At("x"))));
            // An empty source list is refused with ArgumentNullException rather than returning
            // false.
            Assert.Throws<ArgumentNullException>(() => _service.PackArchive(new ZipProperties(archive, new string[0])));
        }

        [Fact]
        public void UnpackingClearsAnExistingTargetOnlyOnOverrideAndNeverTheArchivesFolder()
        {
            var archive = At("data.zip");
            _service.PackArchive(archive, true, Write("in/a.txt"));
            var old = Write("x/old.txt");

            // A missing archive or an empty target path returns false.
            Assert.False(_service.UnpackArchive(At("none.zip"), true, At("x")));
            Assert.False(_service.UnpackArchive(archive, true, ""));
            // Without override, files already in the target stay beside the unpacked ones.
            Assert.True(_service.UnpackArchive(archive, false, At("x")));
            Assert.True(File.Exists(old));
            Assert.True(_service.UnpackArchive(archive, true, At("x")));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(At("x/a.txt")));

            // Override empties the target, but unpacking into the folder that holds the archive
            // must keep the archive itself.
            Assert.True(_service.UnpackArchive(archive, true, _root));
            Assert.True(File.Exists(archive));
        }

        [Fact]
        public void UnpackingWithOverrideIntoAFolderAboveTheArchiveKeepsTheArchive()
        {
            var archive = At("in/data.zip");
            _service.PackArchive(archive, true, Write("a.txt"));

            // This time the target lies above the archive's folder and ends with a separator; the
            // archive must still survive.
            Assert.True(_service.UnpackArchive(archive, true, _root + Path.DirectorySeparatorChar));
            Assert.True(File.Exists(archive));
        }

        [Fact]
        public void UnpackingAnEscapingOrCorruptArchiveFailsAndWritesNothing()
        {
            var stream = new MemoryStream();
            // Stream sources are packed under their dictionary keys as entry names, so
            // "../evil.txt" becomes an entry that points outside any target.
            _service.PackArchive(new ZipProperties(null, new string[0])
            {
                TargetStream = stream,
                SourceStreams = { ["good.txt"] = Text("good"), ["../evil.txt"] = Text("evil") }
            });
            File.WriteAllBytes(At("evil.zip"), stream.ToArray());

            _service.PackArchive(At("data.zip"), true, Write("in/a.txt", "alpha"));
            var bytes = File.ReadAllBytes(At("data.zip"));
            // Finds the first offset where the four bytes read as that value; the byte flipped
            // below is counted from there.
            var central = Enumerable.Range(0, bytes.Length - 4).First(i => BitConverter.ToUInt32(bytes, i) == 0x02014b50);
            bytes[central + 16] ^= 0xFF; // the stored CRC-32 of the entry
            File.WriteAllBytes(At("bad.zip"), bytes);

            // Both archives fail with ZipException. The asserts below show that neither wrote a
            // file, not even the good entry, and that the targets x and y were still created.
            Assert.Throws<ZipException>(() => _service.UnpackArchive(new ZipProperties(At("evil.zip"), At("x"))));
            Assert.Throws<ZipException>(() => _service.UnpackArchive(new ZipProperties(At("bad.zip"), At("y"))));

            Assert.False(File.Exists(At("evil.txt")));
            Assert.Empty(Directory.GetFiles(At("x")));
            Assert.Empty(Directory.GetFiles(At("y")));
        }

        [Fact]
        public void StreamsAreAddedReadBackFilteredAndCopiedUnderARoot()
        {
            var archive = new MemoryStream();
            // A file source and a stream source go into the same in-memory archive, and the stream
            // key "docs/b.txt" keeps its folder.
            _service.PackArchive(new ZipProperties(null, new[] { Write("a.txt", "alpha") })
            {
                TargetStream = archive,
                SourceStreams = { ["docs/b.txt"] = Text("beta") }
            });
            // AddFiles adds c.txt to the archive already in the stream instead of replacing its
            // entries.
            _service.AddFiles(archive, new Dictionary<string, Stream> { ["c.txt"] = Text("gamma") });
            File.WriteAllBytes(At("data.zip"), archive.ToArray());

            Assert.Equal(new[] { "a.txt", "c.txt", "docs/b.txt" }, _service.GetArchiveContent(At("data.zip")).OrderBy(n => n));
            // The filter is a list of entry names, so only c.txt is read.
            Assert.Equal(new Dictionary<string, string> { ["c.txt"] = "gamma" }, Content(At("data.zip"), new[] { "c.txt" }));

            var copy = new MemoryStream();
            // ZipRootDirectory is put in front of every copied entry, so docs/b.txt becomes
            // data/docs/b.txt.
            _service.CopyArchive(new ZipProperties(At("data.zip"), new[] { "docs/b.txt" }) { TargetStream = copy, ZipRootDirectory = "data" });
            File.WriteAllBytes(At("copy.zip"), copy.ToArray());
            Assert.Equal(new Dictionary<string, string> { ["data/docs/b.txt"] = "beta" }, Content(At("copy.zip")));

            var untouched = new MemoryStream(new byte[] { 1 });
            // A missing source archive throws before anything is written, so the target stream
            // keeps its single byte.
            Assert.Throws<ZipException>(() => _service.CopyArchive(new ZipProperties(At("none.zip"), new string[0]) { TargetStream = untouched }));
            Assert.Equal(1, untouched.Length);
        }

        [Fact]
        public void UpdatingFollowsTheZipActionAskedOnceAndKeptOnTheProperties()
        {
            var archive = At("data.zip");
            _service.PackArchive(archive, true, Write("in/a.txt", "old"));
            var asked = new List<ZipExceptionStatus>();
            // The handler is asked what to do about an entry that already exists, and here it
            // always answers Update.
            _service.GetActionOnException = status => { asked.Add(status); return ZipActions.Update; };
            var properties = new ZipProperties(archive, new string[0])
            {
                SourceAndTargetPaths = { [Write("new.txt", "new")] = "a.txt", [Write("b.txt", "b")] = @"docs\b.txt" }
            };

            Assert.True(_service.UpdateArchive(properties));
            // The second call asks nothing: the first answer is kept on the properties as
            // ZipAction and reused.
            Assert.True(_service.UpdateArchive(properties));
            Assert.Equal(ZipExceptionStatus.ExistingFile, Assert.Single(asked));
            // Update replaces the existing a.txt but doesn't add docs\b.txt, which isn't in the
            // archive yet.
            Assert.Equal(new Dictionary<string, string> { ["a.txt"] = "new" }, Content(archive));

            // AddNew adds the missing docs\b.txt, stored as docs/b.txt, and leaves a.txt at "new"
            // even though the file now says "newer".
            properties.ZipAction = ZipActions.AddNew;
            File.WriteAllText(At("new.txt"), "newer");
            _service.UpdateArchive(properties);
            Assert.Equal(new Dictionary<string, string> { ["a.txt"] = "new", ["docs/b.txt"] = "b" }, Content(archive));

            properties.ZipAction = null;
            // A service with no handler and properties with no action can't decide, so it throws;
            // a missing archive throws too.
            Assert.Throws<ZipException>(() => new ZipService().UpdateArchive(properties)); // no action and no one to ask
            properties.ArchivePath = At("none.zip");
            Assert.Throws<ZipException>(() => _service.UpdateArchive(properties));
        }

        [Fact]
        public void PackingRecursivelyKeepsTheFoldersOfEachSource()
        {
            Write("in/a.txt");
            Write("in/sub/b.txt");

            // A folder source keeps its name as a prefix and gets an "in/" entry of its own, while
            // a file source sits at the archive root.
            Assert.True(_service.PackArchiveRecursively(new ZipProperties(At("out/data.zip"), new[] { At("in"), Write("c.txt") })));

            Assert.Equal(new[] { "c.txt", "in/", "in/a.txt", "in/sub/b.txt" }, _service.GetArchiveContent(At("out/data.zip")).OrderBy(n => n));
        }
    }
}
