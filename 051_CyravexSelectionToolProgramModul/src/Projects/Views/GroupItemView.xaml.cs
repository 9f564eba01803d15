using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views
{
    /// <summary>
    /// A group (project) of the solution (GroupItemViewModel).
    /// </summary>
    public partial class GroupItemView : UserControl
    {
        public GroupItemView()
        {
            InitializeComponent();
        }
    }
}
