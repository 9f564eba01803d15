using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.Editions.View.Dialogs
{
    /// <summary>
    /// Reports the result of an article import and links the log file (ImportResultDialogViewModel).
    /// </summary>
    public partial class ImportResultDialog : Window
    {
        public ImportResultDialog()
        {
            InitializeComponent();
        }
    }
}
