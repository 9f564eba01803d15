using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Shows a AntennaSelectionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class AntennaSelectionView : UserControl
    {
        public AntennaSelectionView()
        {
            InitializeComponent();
        }
    }
}
