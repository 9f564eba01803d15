using System.IO;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects
{
    /// <summary>
    /// Result of an AutomationML export (the written stream) or import (the read graph), with the
    /// writer header of the file; disposing it closes the stream.
    /// </summary>
    internal class ImportExportInformations : IImportExportInformations
    {
        public Stream ExportStream { get; set; }

        public ISolutionGraph ImportGraph { get; set; }

        public string WriterHeaderInfo { get; set; }

        public void Dispose()
        {
            ExportStream?.Dispose();
            ExportStream = null;
        }
    }
}
