using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a SystemConfiguratorPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class SystemConfiguratorPageView : UserControl
    {
        public SystemConfiguratorPageView()
        {
            InitializeComponent();
        }
    }
}
