using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Views
{
    /// <summary>
    /// Lists the components of the module's plugin; each is shown through its DataTemplate.
    /// </summary>
    public partial class NetworkConfiguratorView : UserControl
    {
        public NetworkConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
