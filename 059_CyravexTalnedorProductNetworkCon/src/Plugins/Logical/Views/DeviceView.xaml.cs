/*
 * Code-behind for the logical device view; the constructor only loads the content defined in XAML.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.Views
{
    /// <summary>
    /// Interaction logic for DeviceView.xaml
    /// </summary>
    public partial class DeviceView : UserControl
    {
        public DeviceView()
        {
            InitializeComponent();
        }
    }
}
