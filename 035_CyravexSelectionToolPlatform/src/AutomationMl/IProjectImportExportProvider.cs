/*
 * Exports a solution from ExportSettings or loads a project configuration from an AML stream; both
 * return import/export information.
 */
using Cyravex.Base.ValueObjects;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
    internal interface IProjectImportExportProvider
    {
        IImportExportInformations ExportSolution(ExportSettings settings);

        IImportExportInformations LoadProjectConfiguration(System.IO.Stream amlStream);
    }
}
