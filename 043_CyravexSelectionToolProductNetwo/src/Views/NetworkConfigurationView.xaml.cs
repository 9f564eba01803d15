using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The network diagram of a configurator (ConfiguratorViewModel): its elements placed at their
    /// positions, the popup it shows above them, and its context menu (copy, cut, paste, remove, graphic export).
    /// </summary>
    public partial class NetworkConfigurationView : UserControl
    {
        public NetworkConfigurationView()
        {
            InitializeComponent();
        }
    }
}
