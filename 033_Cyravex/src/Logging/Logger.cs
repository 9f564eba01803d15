/*
 * Writes log entries to the console and/or a log file according to per-class settings. Each public
 * logging method builds a Log stamped with a type and the current time. DoLog then, under one
 * static lock, picks the LogConfig whose Path best matches the caller's type name, checks that
 * level's flag, writes the entry and adds it to the observable Logs collection. Constructors load
 * the configuration, create a Logging folder and LogFile.log, then log environment details. File
 * output appends entries and periodically rewrites the file so that only the newest MaxRows lines
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cyravex.Reflection;

namespace Cyravex.Logging
{
    public class Logger : ILogger, IDisposable
    {
        private const string StandardLogFileName = "LogFile.log";
        /// <summary>
        /// Static, so logging is serialized across all Logger instances, even though the counter
        /// and Logs collection belong to each instance.
        /// </summary>
        private static readonly object LogLock = new object();
        private static readonly object LogConfigLock = new object();
        /// <summary>
        /// Counts the appends since the last trim of the log file.
        /// </summary>
        private int _appendedLogs;
        private IList<LogConfig> _logConfigs;
        private ObservableCollection<Log> _logs;

        public Logger(string logConfigPath) : this(logConfigPath, AssemblyHelper.GetEntryAssembly())
        {
        }

        public Logger(string logConfigPath, Assembly assembly)
        {
            // Configuration must load first because the Info and Warning calls inside
            // ReadLogConfigFile already go through FilterLogConfigs. LogFilePath is still null at
            // that point, and the fallback RootLogger has LogInFile false, so those calls write
            // only to the console.
            ReadLogConfigFile(logConfigPath);
            CreateLogFileFolder(assembly);
            CreateLogFile();

            var name = assembly.GetName();

            // Passing this means the lookup uses the logger's own type name,
            // Cyravex.Logging.Logger.
            Info(string.Concat(name, " Version:\t\t", assembly.GetAssemblyVersion()), this);
            Info("Operating-System:\t" + Environment.OSVersion, this);
            Info("Runtime Version:\t" + Environment.Version, this);
            Info("Assembly Location:\t" + assembly.Location, this);
            LogDriveInfo(assembly.Location);
        }

        public Logger(string logConfigPath, string logFilePath, string applicationVersion)
        {
            ReadLogConfigFile(logConfigPath);
            CreateLogFileFolder(logFilePath);
            CreateLogFile();
            
            Info("Version:\t\t" + applicationVersion, this);
            Info("Operating-System:\t" + Environment.OSVersion, this);
            Info("Runtime Version:\t" + Environment.Version, this);
            Info("Assembly Location:\t" + AssemblyHelper.GetEntryAssembly().Location, this);
            LogDriveInfo(AssemblyHelper.GetEntryAssembly().Location);
        }

        public string LogFileFolder { get; private set; }

        public string LogFilePath { get; private set; }

        public string LogPath
        {
            get { return LogFilePath; }
        }

        public ObservableCollection<Log> Logs
        {
            // Created on first access. Entries are added while LogLock is held, so
            // CollectionChanged handlers run on the logging thread inside that lock.
            get { return _logs ?? (_logs = new ObservableCollection<Log>()); }
        }

        #region ILogger Members

        /// <summary>
        /// There is nothing to release, because each write opens and closes the file itself.
        /// </summary>
        public void Dispose()
        {
        }

        public void Info(string infoText, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Information", infoText), config => config.LogInfo);
        }

        public void Info(Exception exception, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Information", exception), config => config.LogInfo);
        }
        public void Security(string infoText, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Security", infoText), config => config.LogSecurity);
        }
        public void Warning(string warningText, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Warning", warningText), config => config.LogWarning);
        }

        public void Warning(Exception exception, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Warning", exception), config => config.LogWarning);
        }

        public void Error(Exception exception, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Error", exception), config => config.LogError);
        }

        public void Error(string exceptionText, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Error", exceptionText), config => config.LogError);
        }

        public void Fatal(Exception exception, object classInstance)
        {
            DoLog(classInstance, CreateNewLog("Fatal", exception), config => config.LogFatal);
        }
        #endregion

        /// <summary>
        /// Opens and closes the file for every entry. Failures are printed to the console and not
        /// rethrown.
        /// </summary>
        private void AppendToFile(Log log)
        {
            try
            {
                using (StreamWriter sw = File.AppendText(LogFilePath))
                {
                    sw.WriteLine(log.ToString());
                    sw.Flush();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Fallback configuration: console only, every level on. Its empty Path is contained in
        /// every type name, so it matches any caller.
        /// </summary>
        private void CreateDefaultLogConfigList()
        {
            _logConfigs =
                new List<LogConfig>
                    {
                        new LogConfig
                            {
                                LogConfigName = "RootLogger",
                                Path = string.Empty,
                                LogInfo = true,
                                LogWarning = true,
                                LogError = true,
                                LogFatal = true,
                                LogInConsol = true,
                                LogInFile = false,
                                LogSecurity = true,
                            }
                    };
        }

        private void CreateLogFile()
        {
            // The folder and file name are joined with a hard-coded backslash.
            string logPath = LogFileFolder + "\\" + StandardLogFileName;

            CreateLogFile(logPath);
        }

        private void CreateLogFile(string path)
        {
            if (!File.Exists(path))
            {
                // File.Create returns an open stream. Closing it releases the file so that later
                // appends can open it.
                File.Create(path).Close();
            }

            LogFilePath = path;
        }

        private void CreateLogFileFolder(Assembly assembly)
        {
            string logFileFolder = Path.GetDirectoryName(assembly.Location) + "\\Logging";

            if (!Directory.Exists(logFileFolder))
            {
                Directory.CreateDirectory(logFileFolder);
            }

            LogFileFolder = logFileFolder;
        }

        /// <summary>
        /// "C:\App" and "C:\App\" both become "C:\App\Logging". A null or empty path gives the
        /// relative folder "Logging", which is resolved against the current directory.
        /// </summary>
        private void CreateLogFileFolder(string path)
        {
            string logFileFolder;

            if (string.IsNullOrEmpty(path))
            {
                logFileFolder = "Logging";
            }
            else
            {
                logFileFolder = path;

                if (!logFileFolder.EndsWith(@"\"))
                {
                    logFileFolder += @"\";
                }

                logFileFolder += "Logging";
            }

            if (!Directory.Exists(logFileFolder))
            {
                Directory.CreateDirectory(logFileFolder);
            }

            LogFileFolder = logFileFolder;
        }

        private static Log CreateNewLog(string logType, string logMessage)
        {
            var log = new Log
                          {
                              LogText = logMessage,
                              LogTime = DateTime.Now,
                              LogType = logType
                          };
            return log;
        }

        private static Log CreateNewLog(string logType, Exception logMessage)
        {
            // Shared by every call of the callback below, so depth carries over from one exception
            // to the next.
            bool innerException = false;
            var indent = new StringBuilder();

            string exceptionMessage = ExceptionHelper.CreateExceptionDetails(logMessage,
                (exception, sb) =>
                {
                    // The first call writes no heading. Every later call deepens the indent by
                    // three spaces and adds an InnerException heading, so the third exception
                    // reported is indented six spaces.
                    if (innerException)
                    {
                        indent.Append("   ");
                        sb.AppendLine(string.Format("{0}InnerException:", indent));
                        sb.AppendLine(string.Format("{0}===============", indent));
                    }

                    sb.AppendLine(string.Format("Message:    {0}", exception.Message).Indent(indent.ToString()));
                    sb.AppendLine(string.Format("Source:     {0}", exception.Source).Indent(indent.ToString()));
                    sb.AppendLine(string.Format("StackTrace: {0}", exception.StackTrace).Indent(indent.ToString()));
                    sb.AppendLine(string.Format("TargetSite: {0}", exception.TargetSite).Indent(indent.ToString()));

                    sb.AppendLine();

                    innerException = true;
                });

            return CreateNewLog(logType, exceptionMessage);
        }

        private void DoLog(object classInstance, Log log, Func<LogConfig, bool> requiredLogLevel)
        {
            lock (LogLock)
            {
                LogConfig logConfig = FilterLogConfigs(classInstance);

                // Entries filtered out here are neither written nor added to Logs.
                if (!requiredLogLevel.Invoke(logConfig))
                {
                    return;
                }

                WriteLog(logConfig, log);

                Logs.Add(log);
            }
        }

        /// <summary>
        /// Candidates are the configs whose Path occurs anywhere in the caller's full type name;
        /// this is a substring test, not a prefix test. An exact match returns at once. Otherwise
        /// the longest Path wins, and ties go to the later entry. For "Cyravex.IO.CsvReader" with
        /// Paths "" and "Cyravex.IO", the second is chosen. A null classInstance throws
        /// NullReferenceException.
        /// </summary>
        private LogConfig FilterLogConfigs(object classInstance)
        {
            string classFullName = classInstance.GetType().FullName;

            List<LogConfig> filteredConfigs = _logConfigs.Where(logConfig => classFullName.Contains(logConfig.Path)).ToList();

            var rootConfig = new LogConfig();

            foreach (LogConfig logConfig in filteredConfigs)
            {
                if (logConfig.Path == classFullName)
                {
                    return logConfig;
                }

                if (logConfig.Path.Length >= rootConfig.Path.Length)
                {
                    rootConfig = logConfig;
                }
            }

            return rootConfig;
        }

        private void LogDriveInfo(string location)
        {
            try
            {
                // If DriveInfo rejects the location, the path is logged instead of the drive type.
                var driveInfo = new DriveInfo(location);
                Info("Drive Type:\t\t" + driveInfo.DriveType, this);
            }
            catch (Exception)
            {
                Info("Unknown Drive Type:\t\t" + location, this);
            }
        }

        private void ReadLogConfigFile(string logConfigPath)
        {
            lock (LogConfigLock)
            {
                if (string.IsNullOrEmpty(logConfigPath))
                {
                    CreateDefaultLogConfigList();
                    Info("The \"Log.config\"-Path is NULL or empty. Only RootLogger is loaded", this);
                }

                try
                {
                    _logConfigs = new LogConfiguration(logConfigPath).Logger
                        .ToList();
                }
                catch (Exception ex)
                {
                    CreateDefaultLogConfigList();

                    Warning(ex, this);
                }
            }
        }

        /// <summary>
        /// Rewrites the file so that its old lines plus the new entry total at most MaxRows. With
        /// 120 lines on disk, a 3-line entry and MaxRows 100: 123 exceeds 100, so 23 lines are
        /// skipped, and 97 old lines plus 3 new ones remain.
        /// </summary>
        private void TruncateTopOfFile(LogConfig config, Log log)
        {
            IEnumerable<string> strings = new string[] { };
            try
            {
                strings = File.ReadAllLines(LogFilePath);
            }
            catch (Exception ex)
            {
                // If the read fails the new entry is appended instead, so the existing lines are
                // kept.
                if (ReadLogFileExceptionFire != null)
                    ReadLogFileExceptionFire(ex);
                AppendToFile(log);
                return;
            }

            string currentLog = log.ToString();
            int currentLogLines = strings.Count() + (int)currentLog.CountLines();
            int linesToSkip = 0;
            if (currentLogLines > config.MaxRows)
            {
                linesToSkip = currentLogLines - config.MaxRows;
            }

            // Assumes about 80 characters per line; this only sizes the buffer.
            var sb = new StringBuilder(config.MaxRows * 80);

            for (int i = linesToSkip; i < strings.Count(); i++)
            {
                sb.AppendLine(strings.ElementAt(i));
            }
            sb.AppendLine(currentLog);

            try
            {
                File.WriteAllText(LogFilePath, sb.ToString());
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void WriteLog(LogConfig config, Log log)
        {
            if (config.LogInConsol)
            {
                Console.WriteLine(log.ToString());
            }

            if (!config.LogInFile)
            {
                return;
            }

            // The counter reaches 26 after 26 appends, so every 27th file write trims instead of
            // appending. Between trims the file can grow past MaxRows.
            if (_appendedLogs > 25)
            {
                TruncateTopOfFile(config, log);
                _appendedLogs = 0;
            }
            else
            {
                AppendToFile(log);
                _appendedLogs++;
            }
        }

        /// <summary>
        /// Raised when the log file cannot be read for trimming. The check above skips raising it
        /// when no handler is attached.
        /// </summary>
        public event Action<Exception> ReadLogFileExceptionFire;
    }
}
