using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views
{
    /// <summary>
    /// The editions dialog (EditionsMainViewModel): the manager list, or the editor of one edition.
    /// </summary>
    public partial class EditionsWindow : Window
    {
        public EditionsWindow()
        {
            InitializeComponent();
        }
    }
}
