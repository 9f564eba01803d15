using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Logging
{
    /// <summary>
    /// Reads the "Log.config" file. Each <c>Logger</c> element becomes one <see cref="LogConfig"/>;
    /// its attributes carry the property names of <see cref="LogConfig"/>, e.g.
    /// <c>&lt;Logger LogConfigName="RootLogger" Path="" LogInfo="true" LogInFile="true" MaxRows="1000" /&gt;</c>.
    /// A missing attribute keeps the default of <see cref="LogConfig"/>.
    /// </summary>
    public class LogConfiguration
    {
        public LogConfiguration(string logConfigPath)
        {
            // XDocument.Load throws for a null, empty or missing path; Logger then falls back to
            // its default configuration.
            var document = XDocument.Load(logConfigPath);
            Logger = document.Descendants("Logger").Select(CreateLogConfig).ToList();
        }

        public IEnumerable<LogConfig> Logger { get; private set; }

        private static LogConfig CreateLogConfig(XElement element)
        {
            var config = new LogConfig();
            config.LogConfigName = (string)element.Attribute("LogConfigName") ?? config.LogConfigName;
            config.Path = (string)element.Attribute("Path") ?? config.Path;
            config.LogInfo = (bool?)element.Attribute("LogInfo") ?? config.LogInfo;
            config.LogWarning = (bool?)element.Attribute("LogWarning") ?? config.LogWarning;
            config.LogError = (bool?)element.Attribute("LogError") ?? config.LogError;
            config.LogFatal = (bool?)element.Attribute("LogFatal") ?? config.LogFatal;
            config.LogSecurity = (bool?)element.Attribute("LogSecurity") ?? config.LogSecurity;
            config.LogInConsol = (bool?)element.Attribute("LogInConsol") ?? config.LogInConsol;
            config.LogInFile = (bool?)element.Attribute("LogInFile") ?? config.LogInFile;
            config.MaxRows = (int?)element.Attribute("MaxRows") ?? config.MaxRows;
            return config;
        }
    }
}
