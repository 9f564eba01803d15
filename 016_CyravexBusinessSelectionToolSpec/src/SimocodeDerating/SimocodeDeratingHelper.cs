/*
 * Loads, for a base module, the configurations that a per-module CSV file marks as not supported.
 * The module's Mlfb, stripped of hyphens, spaces and en dashes, names the file in the
 * IndustrialControls data folder. Each row is mapped column by column onto a
 * SimocodeConfiguration, and rows without a NotSupported value are dropped. A space-separated
 * NotSupported value is split into one configuration per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.IO;

namespace Cyravex.Business.SelectionTool.Specific.SimocodeDerating
{
    public static class SimocodeDeratingHelper
    {
        public static IEnumerable<SimocodeConfiguration> GetNotSupportedDeratingConfigurations(Module baseModule)
        {
            // A missing file makes GetData return null, which becomes an empty list here. For
            // example, "AB-12 3" looks for "AB123.csv".
            return (GetData(baseModule.Mlfb.Replace("-", "").Replace(" ", "").Replace("–", ""))
                    ?? Enumerable.Empty<SimocodeConfiguration>()).ToList();
        }

        private static string GetCsvFilePath(string plainMlfb)
        {
            // BaseDirectory and DataFolderPath are joined by plain concatenation, so no separator
            // is inserted between them.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath, "IndustrialControls", $"{plainMlfb}.csv");
        }

        private static IEnumerable<SimocodeConfiguration> GetData(string plainMlfb)
        {
            var filePath = GetCsvFilePath(plainMlfb);

            if (!File.Exists(filePath))
            {
                return null;
            }

            // The column names come from the loaded table, and each one must be known to
            // SetConfiugrationValue.
            var dsCsv = CsvReader.CreateCsvReader(filePath, true).GetCsvContent();
            var retVal = new List<SimocodeConfiguration>();

            foreach (System.Data.DataRow row in dsCsv.Rows)
            {
                var rowAsObject = new SimocodeConfiguration();
                foreach (System.Data.DataColumn columnDefinition in dsCsv.Columns)
                {
                    var value = row[columnDefinition].ToString();
                    SetConfiugrationValue(rowAsObject, columnDefinition.ColumnName, value);
                }

                if (!string.IsNullOrEmpty(rowAsObject.NotSupported))
                {
                    var notSupportedArray = rowAsObject.NotSupported.Split(' ');
                    // Example: NotSupported "OP TM" yields two configurations with identical
                    // column values, one with NotSupported "OP" and one with "TM". A single value
                    // keeps the row object as it is.
                    if (notSupportedArray.Length > 1)
                    {
                        foreach (var notSupported in notSupportedArray)
                        {
                            // Each entry gets a fresh object rebuilt from the row, so the added
                            // configurations never share an instance.
                            var configuration = new SimocodeConfiguration();
                            foreach (System.Data.DataColumn columnDefinition in dsCsv.Columns)
                            {
                                SetConfiugrationValue(configuration, columnDefinition.ColumnName, row[columnDefinition].ToString());
                            }

                            configuration.NotSupported = notSupported;
                            retVal.Add(configuration);
                        }
                    }
                    else
                    {
                        retVal.Add(rowAsObject);
                    }
                }
            }

            return retVal;
        }

        private static void SetConfiugrationValue(SimocodeConfiguration simocodeConfiguration, string name, string value)
        {
            // Header names are matched exactly, and "DM/DM-F" and "DM" fill different properties.
            // Any other header throws, which aborts the whole load, not just that row.
            switch (name)
            {
                case "DM/DM-F":
                    simocodeConfiguration.Dmf = value;
                    break;

                case "DCM":
                    simocodeConfiguration.Dcm = value;
                    break;

                case "AM":
                    simocodeConfiguration.Am = value;
                    break;

                case "DM":
                    simocodeConfiguration.Dm = value;
                    break;

                case "EM":
                    simocodeConfiguration.Em = value;
                    break;

                case "IM":
                    simocodeConfiguration.Im = value;
                    break;

                case "I/UM":
                    simocodeConfiguration.Ium = value;
                    break;

                case "I/UM V2":
                    simocodeConfiguration.Ium2 = value;
                    break;

                case "OP":
                    simocodeConfiguration.Op = value;
                    break;

                case "OPD":
                    simocodeConfiguration.Opd = value;
                    break;

                case "TM":
                    simocodeConfiguration.Tm = value;
                    break;

                case "NotSup":
                    simocodeConfiguration.NotSupported = value;
                    break;

                default:
                    throw new NotImplementedException("unknown attribute: " + name);
            }
        }
    }
}
