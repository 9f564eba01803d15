using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a DeviceConfiguratorPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class DeviceConfiguratorPageView : UserControl
    {
        public DeviceConfiguratorPageView()
        {
            InitializeComponent();
        }
    }
}
