using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The editor of an edition (EditionEditMainViewModel): its pages and the selected page.
    /// </summary>
    public partial class EditionEditMainView : UserControl
    {
        public EditionEditMainView()
        {
            InitializeComponent();
        }
    }
}
