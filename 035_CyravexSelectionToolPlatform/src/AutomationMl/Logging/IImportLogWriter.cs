/*
 * Writes a solution graph to the log file at the given path.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Logging
{
    internal interface IImportLogWriter
    {
        void LogGraph(ISolutionGraph solutionGraph, string logFilePath);
    }
}
