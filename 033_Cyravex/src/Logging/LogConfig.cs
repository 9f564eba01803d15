namespace Cyravex.Logging
{
    /// <summary>
    /// Settings of one logger: the type names it applies to (Path), which levels it lets through,
    /// where it writes and how many lines the log file keeps.
    /// </summary>
    public class LogConfig
    {
        public LogConfig()
        {
            // An empty Path is contained in every type name, so such a config matches any class.
            Path = string.Empty;
            MaxRows = 1000;
        }

        public string LogConfigName { get; set; }

        public string Path { get; set; }

        public bool LogInfo { get; set; }

        public bool LogWarning { get; set; }

        public bool LogError { get; set; }

        public bool LogFatal { get; set; }

        public bool LogSecurity { get; set; }

        public bool LogInConsol { get; set; }

        public bool LogInFile { get; set; }

        public int MaxRows { get; set; }
    }
}
