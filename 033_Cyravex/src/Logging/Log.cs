using System;

namespace Cyravex.Logging
{
    /// <summary>
    /// One log entry: when it was written, its <see cref="LogTypes"/> value and its text.
    /// </summary>
    public class Log
    {
        public string LogText { get; set; }

        public DateTime LogTime { get; set; }

        public string LogType { get; set; }

        /// <summary>
        /// The line written to the log file: time, type and text separated by tabs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}", LogTime, LogType, LogText);
        }
    }
}
