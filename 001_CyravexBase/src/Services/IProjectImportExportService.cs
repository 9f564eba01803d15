using System.IO;
using System.Threading.Tasks;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Interfact for importing / exporting projects via aml storages
    /// </summary>
    public interface IProjectImportExportService
    {
        /// <summary>
        /// Exports the selected project via the given exportSettings
        /// </summary>
        Task<IImportExportInformations> ExportAsync(object exportSettings);
         
        /// <summary>
        /// Imports the project from the given aml storage
        /// </summary>
        Task<IImportExportInformations> ImportAsync(Stream amlFileStream);

        /// <summary>
        /// Logs the result of the selectionsystem export procedue
        /// </summary>
        void LogResultGraph(ISolutionGraph localGraph, string logFilePath);
    }
}
