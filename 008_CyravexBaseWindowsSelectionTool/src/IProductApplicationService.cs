/*
 * Declares lookups that return module names as strings, chosen by device family, by a device with
 * its solution graph, or by article number.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Windows.SelectionTool
{
    public interface IProductApplicationService
    {
        string GetAssistentModule(DeviceFamily deviceFamily);
        string GetModule(string applicationModuleType, Device device, ISolutionGraph solutionGraph);
        IEnumerable<string> GetModules(Device device, ISolutionGraph solutionGraph);
        /// <summary>
        /// Callers that omit inclusivDeviceType pass false.
        /// </summary>
        IEnumerable<string> GetModules(string articleNumber, bool inclusivDeviceType = false);
    }
}
