using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.Editions.View.Dialogs
{
    /// <summary>
    /// Asks which separator the CSV file of an article import uses (CsvSeparatorDialogViewModel).
    /// </summary>
    public partial class CsvSeparatorDialog : Window
    {
        public CsvSeparatorDialog()
        {
            InitializeComponent();
        }
    }
}
