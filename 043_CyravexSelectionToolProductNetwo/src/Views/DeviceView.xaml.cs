using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A device in the network diagram (DeviceViewModel): selects it; its context menu exports it, configures it and opens
    /// the diagram's configurator for it (the 24 V popups).
    /// </summary>
    public partial class DeviceView : UserControl
    {
        public DeviceView()
        {
            InitializeComponent();
        }
    }
}
