/*
 * Checks how ImageResourceService resolves image files. GetGraphicFullPath turns an existing file
 * into its path and returns the same string instance on a repeat call. Missing files throw a plain
 * Exception, an empty name throws ArgumentNullException, and null or extension-less names give
 * null. The first test writes a real file under a unique temp folder and removes the folder in
 * finally, even when an assert fails.
 */
using System;
using System.IO;
using Xunit;

namespace Cyravex.SelectionTool.ProductSystem.Img.Tests
{
    public class ImageResourceServiceTests
    {
        private readonly ImageResourceService _service = new ImageResourceService();

        [Fact]
        public void GetGraphicFullPath_ResolvesAnExistingFileToOneSharedPath()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "Logo.png");
                File.WriteAllText(file, "png");

                string path = _service.GetGraphicFullPath(file);

                Assert.Equal(file, path);
                // Assert.Same compares references, so the repeat call must hand back the very
                // string the first call produced, not just an equal one.
                Assert.Same(path, _service.GetGraphicFullPath(file));
                Assert.Throws<Exception>(() => _service.GetGraphicFullPath(Path.Combine(folder, "Missing.png")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EmptyNamesAndMissingResources_AreNullOrThrow()
        {
            Assert.Throws<ArgumentNullException>(() => _service.GetGraphicFullPath(""));
            Assert.Null(_service.GetArticleImage(null));
            Assert.Null(_service.FindArticlePath("NoExtension"));
            // xUnit's Assert.Throws<Exception> passes only for exactly Exception, so a derived
            // exception type would fail these asserts.
            Assert.Throws<Exception>(() => _service.GetNetImage("Unknown.png"));
            Assert.Throws<Exception>(() => _service.GetGraphicFullPath("Unknown.png", true));
        }
    }
}
