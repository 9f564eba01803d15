using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.SendMailViewer.Views
{
    /// <summary>
    /// The mail to send (SendMailViewerViewModel): receivers, subject, body and attached file.
    /// </summary>
    public partial class SendMailViewerView : PopupControl
    {
        public SendMailViewerView()
        {
            InitializeComponent();
        }
    }
}
