using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.View
{
    /// <summary>
    /// The solution navigation of the project view (SolutionNavigationProjectViewModel).
    /// </summary>
    public partial class SolutionNavigationProjectView : UserControl
    {
        public SolutionNavigationProjectView()
        {
            InitializeComponent();
        }
    }
}
