using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The view of PortViewModel.
    /// </summary>
    public partial class PortView : UserControl
    {
        public PortView()
        {
            InitializeComponent();
        }
    }
}
