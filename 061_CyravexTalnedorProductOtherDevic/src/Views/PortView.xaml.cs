using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.Views
{
    /// <summary>
    /// Shows a PortViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class PortView : UserControl
    {
        public PortView()
        {
            InitializeComponent();
        }
    }
}
