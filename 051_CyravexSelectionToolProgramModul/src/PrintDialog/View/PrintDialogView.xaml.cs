using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.PrintDialog.View
{
    /// <summary>
    /// The print dialog (PrintPopupViewModel): the objects to print and the print format.
    /// </summary>
    public partial class PrintDialogView : PopupControl
    {
        public PrintDialogView()
        {
            InitializeComponent();
        }
    }
}
