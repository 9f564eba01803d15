/*
 * Checks how the Logger picks its configuration. Each test writes a small XML config beside a
 * random temp path, builds a Logger for this test assembly, logs, and checks both the in-memory
 * Logs list and the log file. Every test assigns _logger before Dispose runs. Dispose then removes
 * the log file, the log folder and the config file.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Logging;
using Xunit;

namespace Cyravex.Tests
{
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// The config file is always this path with ".config" added, and Dispose deletes it by that
        /// name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private Logger _logger;

        public void Dispose()
        {
            File.Delete(_logger.LogPath);
            Directory.Delete(_logger.LogFileFolder, true);
            File.Delete(_folder + ".config");
        }

        [Fact]
        public void Logger_AppliesTheConfigWithTheLongestMatchingPath()
        {
            // Root, with an empty path, logs only info, while the Cyravex.Tests config enables
            // warnings and file output.
            File.WriteAllText(_folder + ".config",
                "<LogConfiguration><Logger LogConfigName='Root' Path='' LogInfo='true' />" +
                "<Logger LogConfigName='Tests' Path='Cyravex.Tests' LogWarning='true' LogInFile='true' /></LogConfiguration>");
            _logger = new Logger(_folder + ".config", typeof(LoggingTests).Assembly);

            _logger.Warning("dropped", new object());
            // The sender decides which config applies: a plain object falls under Root, which
            // drops warnings, and this class also matches the longer Cyravex.Tests path.
            _logger.Warning("kept", this);

            Assert.Equal(new[] { "kept" }, _logger.Logs.Where(l => l.LogType == LogTypes.Warning).Select(l => l.LogText));
            // A file line holds the log type, a tab, then the text.
            Assert.Contains("Warning\tkept", File.ReadAllText(_logger.LogPath));
        }

        [Fact]
        public void Logger_WithoutReadableConfig_FallsBackToTheRootLogger()
        {
            // No file exists at the .missing path, so reading the config fails.
            _logger = new Logger(_folder + ".missing", typeof(LoggingTests).Assembly);

            // The read failure itself is logged as a warning, in memory only.
            Assert.Contains(_logger.Logs, l => l.LogType == LogTypes.Warning && l.LogText.Contains(".missing"));
            Assert.DoesNotContain(".missing", File.ReadAllText(_logger.LogPath));
        }

        [Fact]
        public void Logger_WithLogInConsol_WritesTheEntryToTheConsole()
        {
            File.WriteAllText(_folder + ".config",
                "<LogConfiguration><Logger LogConfigName='Root' Path='' LogInfo='true' LogInConsol='true' LogInFile='false' /></LogConfiguration>");
            _logger = new Logger(_folder + ".config", typeof(LoggingTests).Assembly);
            // Console.Out is saved and restored in finally, so later tests do not write into this
            // StringWriter.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                _logger.Info("shown", this);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("shown", output.ToString());
        }
    }
}
