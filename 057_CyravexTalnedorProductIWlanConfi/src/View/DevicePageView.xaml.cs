using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a DevicePageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class DevicePageView : UserControl
    {
        public DevicePageView()
        {
            InitializeComponent();
        }
    }
}
