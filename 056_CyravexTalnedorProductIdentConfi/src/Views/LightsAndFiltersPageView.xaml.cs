using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a LightsAndFiltersPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class LightsAndFiltersPageView : UserControl
    {
        public LightsAndFiltersPageView()
        {
            InitializeComponent();
        }
    }
}
