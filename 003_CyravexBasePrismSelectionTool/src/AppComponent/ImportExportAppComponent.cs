using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Windows.Clipboard;

namespace Cyravex.Base.Prism.SelectionTool.AppComponent
{
    /// <summary>
    /// Copies the solution with its devices as XML to the clipboard, and imports devices from such
    /// XML through the device import dialog.
    /// </summary>
    public class ImportExportAppComponent : IImportExportCommandContext
    {
        private readonly IClipboard _clipboard;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        public ImportExportAppComponent(ISolutionGraph solutionGraph, IClipboard clipboard, IStateMachineClientApplication stateMachineClientApplication)
        {
            _solutionGraph = solutionGraph;
            _clipboard = clipboard;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public bool OnXmlExportCanExecute()
        {
            return _solutionGraph.GetIdentifiables<Device>().Any();
        }

        public void OnXmlExportExecute()
        {
            _clipboard.SetData(ClipboardFormat.Text, GraphXmlSerializer.Serialize(_solutionGraph).ToString());
        }

        public bool OnXmlImportCanExecute()
        {
            return ReadClipboardXml() != null;
        }

        /// <summary>
        /// The XML is read as a solution, whose projects and devices the device import dialog
        /// offers.
        /// </summary>
        public void OnXmlImportExecute()
        {
            var xml = ReadClipboardXml();
            if (xml == null)
            {
                return;
            }

            var importedGraph = (ISolutionGraph)GraphXmlSerializer.Deserialize(xml, new SolutionGraphFactory());
            ImportDeviceService.ShowImportDialog(_stateMachineClientApplication, this, importedGraph);
        }

        /// <summary>
        /// The text of the clipboard as XML, or null when it holds no text or no XML.
        /// </summary>
        private XElement ReadClipboardXml()
        {
            var text = _clipboard.GetData<string>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            try
            {
                return XElement.Parse(text);
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}
