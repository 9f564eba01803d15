using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A network interface in the network diagram (NetworkInterfaceViewModel): selects it; dragged onto a network or interface it connects them.
    /// </summary>
    public partial class NetworkInterfaceView : UserControl
    {
        public NetworkInterfaceView()
        {
            InitializeComponent();
        }
    }
}
