using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The network diagram of a configurator (ConfiguratorViewModel): its elements placed at their
    /// positions, the popup it shows above them, and its context menu (copy, cut, paste, remove, remove the selection, a
    /// power supply on no network, graphic export); Delete removes the selection, and a drag over its empty area selects the
    /// devices it touches.
    /// </summary>
    public partial class NetworkConfigurationView : UserControl
    {
        public NetworkConfigurationView()
        {
            InitializeComponent();
        }
    }
}
