using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.Views
{
    /// <summary>
    /// Shows a MasterViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class MasterView : UserControl
    {
        public MasterView()
        {
            InitializeComponent();
        }
    }
}
