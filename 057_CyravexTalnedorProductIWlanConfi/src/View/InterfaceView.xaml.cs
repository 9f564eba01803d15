using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a InterfaceViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class InterfaceView : UserControl
    {
        public InterfaceView()
        {
            InitializeComponent();
        }
    }
}
