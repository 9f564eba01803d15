/*
 * Builds a device's display text as its name followed by its project's name in parentheses, e.g.
 * "Drive (Plant A)". When the solution graph finds no project, the text is the bare name.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.SelectionTool.Printing
{
    public static class PrintingHelper
    {
        public static string GetIdentifiableText(Device device, ISolutionGraph solutionGraph)
        {
            var projectOfDevice = solutionGraph.GetProject(device);
            var projectName = projectOfDevice != null ? " (" + projectOfDevice.Name + ")" : string.Empty; 
            return device.Name + projectName;
        }
    }
}
