using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a device in the network configurator (DevicePropertiesViewModel): its name and group.
    /// </summary>
    public partial class DevicePropertiesView : UserControl
    {
        public DevicePropertiesView()
        {
            InitializeComponent();
        }
    }
}
