using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views
{
    /// <summary>
    /// The entry that adds a device or a group (GhostItemViewModel).
    /// </summary>
    public partial class GhostItemView : UserControl
    {
        public GhostItemView()
        {
            InitializeComponent();
        }
    }
}
