using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Views
{
    /// <summary>
    /// The networks page: the network units, each with its device, connection, data transmission and accessories.
    /// </summary>
    public partial class NetworksPageView : UserControl
    {
        public NetworksPageView()
        {
            InitializeComponent();
        }
    }
}
