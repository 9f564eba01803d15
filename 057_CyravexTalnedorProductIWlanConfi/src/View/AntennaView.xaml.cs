using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a AntennaViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class AntennaView : UserControl
    {
        public AntennaView()
        {
            InitializeComponent();
        }
    }
}
