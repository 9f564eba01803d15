using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views
{
    /// <summary>
    /// The items of the selected project (SelectedProjectViewModel), the new-item entry first.
    /// </summary>
    public partial class SelectedProjectView : UserControl
    {
        public SelectedProjectView()
        {
            InitializeComponent();
        }
    }
}
