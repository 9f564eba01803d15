using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The graphics page of an edition (GraphicsViewModel).
    /// </summary>
    public partial class GraphicsView : UserControl
    {
        public GraphicsView()
        {
            InitializeComponent();
        }
    }
}
