/*
 * Writes the selected Identifiable to a named file, together with a result string passed in.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export
{
    public interface IHwConfigExportService
    {
        void Export(string hwConfigFileName, Identifiable selectedIdentifiable, string hwConfigIntegrationEngineeringSystemResult);
    }
}
