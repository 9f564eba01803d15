using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Shows a AccessPointSelectionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class AccessPointSelectionView : UserControl
    {
        public AccessPointSelectionView()
        {
            InitializeComponent();
        }
    }
}
