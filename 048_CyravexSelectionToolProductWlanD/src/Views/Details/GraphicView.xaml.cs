using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    /// <summary>
    /// The view of GraphicViewModel.
    /// </summary>
    public partial class GraphicView : UserControl
    {
        public GraphicView()
        {
            InitializeComponent();
        }
    }
}
