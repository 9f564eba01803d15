using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Shows a ClientSelectionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ClientSelectionView : UserControl
    {
        public ClientSelectionView()
        {
            InitializeComponent();
        }
    }
}
