using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.View
{
    /// <summary>
    /// The options chosen in the decision graph editor (SelectionListViewModel).
    /// </summary>
    public partial class SelectionListView : UserControl
    {
        public SelectionListView()
        {
            InitializeComponent();
        }
    }
}
