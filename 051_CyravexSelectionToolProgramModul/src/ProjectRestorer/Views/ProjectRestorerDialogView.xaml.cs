using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.ProjectRestorer.Views
{
    /// <summary>
    /// The project restorer dialog (ProjectRestorerDialogViewModel): the auto-saved projects to restore.
    /// </summary>
    public partial class ProjectRestorerDialogView : Window
    {
        public ProjectRestorerDialogView()
        {
            InitializeComponent();
        }
    }
}
