using System.IO;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Logging
{
    /// <summary>
    /// Writes the imported solution as text: each project, its devices with their type, and the
    /// articles of each device with their order number and quantity.
    /// </summary>
    internal class ImportLogWriter : IImportLogWriter
    {
        public void LogGraph(ISolutionGraph solutionGraph, string logFilePath)
        {
            var log = new StringBuilder();
            foreach (var project in solutionGraph.GetProjects(solutionGraph.GetSolution()))
            {
                log.AppendLine(project.Name);
                foreach (var device in solutionGraph.GetDevices(project))
                {
                    log.AppendLine(string.Format("\t{0} ({1})", device.Name, device.DeviceTypeId));
                    foreach (var article in solutionGraph.GetArticles(device).OrderBy(article => article.Mlfb))
                    {
                        log.AppendLine(string.Format("\t\t{0} x{1}", article.Mlfb, article.ProposedOrderQuantity));
                    }
                }
            }

            System.IO.File.WriteAllText(logFilePath, log.ToString(), Encoding.UTF8);
        }
    }
}
