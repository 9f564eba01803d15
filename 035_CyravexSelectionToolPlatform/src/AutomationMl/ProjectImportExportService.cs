/*
 * Each call to ExportAsync or ImportAsync builds its own AutomationMlProvider from the four
 * injected services, runs the work in Task.Run, and disposes the provider when that task's body
 * ends. The returned task carries the provider's result or any exception it threw. LogResultGraph
 * is separate from this path: it needs no provider and runs synchronously.
 */
using System.IO;
using System.Threading.Tasks;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Logging;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
    /// <summary>
    /// Exports the solution to AutomationML and imports a project from it, off the calling thread,
    /// through the AutomationML provider.
    /// </summary>
    public class ProjectImportExportService : IProjectImportExportService
    {
        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IDeviceFactoryService _deviceFactoryService;
        private readonly IIpcService _ipcService;
        private readonly IProductService _productService;

        public ProjectImportExportService(IDeviceFactoryService deviceFactoryService, IProductService productService, IAccessoryTypeService accessoryTypeService, IIpcService ipcService)
        {
            _deviceFactoryService = deviceFactoryService;
            _productService = productService;
            _accessoryTypeService = accessoryTypeService;
            _ipcService = ipcService;
        }

        /// <summary>
        /// The settings are the AutomationML ExportSettings.
        /// </summary>
        public Task<IImportExportInformations> ExportAsync(object exportSettings)
        {
            return Task.Run(() =>
            {
                using (var provider = CreateProvider())
                {
                    // If the settings object is not an ExportSettings, this cast throws inside the
                    // task, so the returned task faults instead of ExportAsync throwing at the
                    // call site.
                    return provider.ExportSolution((ExportSettings)exportSettings);
                }
            });
        }

        /// <summary>
        /// Null when the stream holds no AutomationML project.
        /// </summary>
        public Task<IImportExportInformations> ImportAsync(Stream amlFileStream)
        {
            return Task.Run(() =>
            {
                using (var provider = CreateProvider())
                {
                    // The stream is read on a worker thread after ImportAsync has returned, so the
                    // caller must keep it open until the task completes.
                    return provider.LoadProjectConfiguration(amlFileStream);
                }
            });
        }

        /// <summary>
        /// Runs on the calling thread with a new ImportLogWriter each time.
        /// </summary>
        public void LogResultGraph(ISolutionGraph localGraph, string logFilePath)
        {
            new ImportLogWriter().LogGraph(localGraph, logFilePath);
        }

        /// <summary>
        /// Callers own the returned provider and must dispose it, as both async methods do.
        /// </summary>
        private AutomationMlProvider CreateProvider()
        {
            return new AutomationMlProvider(_deviceFactoryService, _productService, _accessoryTypeService, _ipcService);
        }
    }
}
