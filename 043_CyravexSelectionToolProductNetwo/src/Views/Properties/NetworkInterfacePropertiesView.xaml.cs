using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a network interface (NetworkInterfacePropertiesViewModel): its network type, network (or a new one), address and, for PROFIBUS, its running mode.
    /// </summary>
    public partial class NetworkInterfacePropertiesView : UserControl
    {
        public NetworkInterfacePropertiesView()
        {
            InitializeComponent();
        }
    }
}
