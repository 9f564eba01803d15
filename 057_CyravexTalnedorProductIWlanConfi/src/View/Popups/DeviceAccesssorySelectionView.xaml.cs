using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Shows a DeviceAccesssorySelectionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class DeviceAccesssorySelectionView : UserControl
    {
        public DeviceAccesssorySelectionView()
        {
            InitializeComponent();
        }
    }
}
