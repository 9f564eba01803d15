using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Views
{
    /// <summary>
    /// Shows a SoftwareItemViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class SoftwareItemView : UserControl
    {
        public SoftwareItemView()
        {
            InitializeComponent();
        }
    }
}
