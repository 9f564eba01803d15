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
    }
}
