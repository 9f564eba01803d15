using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The view of NetworkInterfaceViewModel.
    /// </summary>
    public partial class NetworkInterfaceView : UserControl
    {
        public NetworkInterfaceView()
        {
            InitializeComponent();
        }
    }
}
