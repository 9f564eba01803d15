/*
 * Resolves the folder holding the CSV data and builds paths to per-device-family CSV files inside
 * it. GetDataLocation first tries a data subfolder next to the entry assembly, then a configured
 * folder under the application domain's base directory, and throws when neither exists.
 * GetPathOfFile runs that resolution again on every call and returns null instead of a path when
 * the family name is empty or the file is missing.
 */
using System;
using System.IO;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Reflection;

namespace Cyravex.SelectionTool.Platform.Data.CsvResourceService
{
    /// <summary>
    /// Extracts the base path to the csv files and returns the paths of the csv files.
    /// </summary>
    public class CsvResourceService : ICsvResourceService
    {
        #region Fields

        private const string CsvFileExtension = ".csv";

        #endregion Fields

        #region Methods

        public string GetDataLocation()
        {
            string executableLocation;

            // Path.GetDirectoryName yields null for a root path, and that case is turned into an
            // exception below.
            var executableDirectory = Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);

            if (executableDirectory == null)
            {
                throw new CsvResourceServiceException("current assembly location is null.");
            }

            if (!executableDirectory.EndsWith(@"\"))
            {
                executableDirectory += @"\";
            }

            executableLocation = executableDirectory + @"data\";

            if (!Directory.Exists(executableLocation))
            {
                // A configured value of a single backslash means the base directory itself; any
                // other value is combined with it, so a configured "csv" becomes
                // BaseDirectory\csv\ once the trailing separator is added.
                executableLocation = ConfigurationHelper.DataFolderPath != @"\"
                                         ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationHelper.DataFolderPath)
                                         : AppDomain.CurrentDomain.BaseDirectory + @"\";

                if (!executableLocation.EndsWith(@"\"))
                {
                    executableLocation += @"\";
                }
            }

            if (!Directory.Exists(executableLocation))
            {
                throw new CsvResourceServiceException(string.Format(@"The path '{0}' could not be found.", executableLocation));
            }

            return executableLocation;
        }

        public string GetPathOfFile(string deviceFamilyName, string fileDefinition)
        {
            if (string.IsNullOrEmpty(deviceFamilyName))
            {
                return null;
            }

            var dataLocation = GetDataLocation();
            // Example: data location C:\App\data\, family "F1" and definition "Prices" give
            // C:\App\data\F1\Prices.csv.
            var filePath = dataLocation + deviceFamilyName + @"\" + fileDefinition + CsvFileExtension;
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }

            return filePath;
        }

        #endregion Methods
    }
}
