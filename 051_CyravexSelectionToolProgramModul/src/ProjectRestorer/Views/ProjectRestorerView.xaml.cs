using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.ProjectRestorer.Views
{
    /// <summary>
    /// The project restorer module (MasterViewModel): its presenter.
    /// </summary>
    public partial class ProjectRestorerView : UserControl
    {
        public ProjectRestorerView()
        {
            InitializeComponent();
        }
    }
}
