using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Manager
{
    /// <summary>
    /// The list of editions with their actions (EditionsManagerViewModel).
    /// </summary>
    public partial class EditionsManagerView : UserControl
    {
        public EditionsManagerView()
        {
            InitializeComponent();
        }
    }
}
