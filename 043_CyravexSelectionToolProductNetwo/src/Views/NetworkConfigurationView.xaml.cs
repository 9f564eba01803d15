using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The network diagram of a configurator (ConfiguratorViewModel): its elements placed at their
    /// positions.
    /// </summary>
    public partial class NetworkConfigurationView : UserControl
    {
        public NetworkConfigurationView()
        {
            InitializeComponent();
        }
    }
}
