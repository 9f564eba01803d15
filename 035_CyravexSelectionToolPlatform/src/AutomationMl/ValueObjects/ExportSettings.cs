using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects
{
    /// <summary>
    /// What an AutomationML export writes: the solution, the target file, whether accessories are
    /// written and the header that names the writing program.
    /// </summary>
    public class ExportSettings
    {
        public bool ExportAccessories { get; set; }

        public string ExportFilePath { get; set; }

        public ISolutionGraph SolutionGraph { get; set; }

        public WriterHeader WriterHeader { get; set; }
    }
}
