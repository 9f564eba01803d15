using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.Views
{
    /// <summary>
    /// Shows a NetworkInterfaceViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class NetworkInterfaceView : UserControl
    {
        public NetworkInterfaceView()
        {
            InitializeComponent();
        }
    }
}
