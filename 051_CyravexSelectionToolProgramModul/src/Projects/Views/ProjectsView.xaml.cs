using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views
{
    /// <summary>
    /// The projects module (MasterViewModel): the selected project.
    /// </summary>
    public partial class ProjectsView : UserControl
    {
        public ProjectsView()
        {
            InitializeComponent();
        }
    }
}
