using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a OverviewPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class OverviewPageView : UserControl
    {
        public OverviewPageView()
        {
            InitializeComponent();
        }
    }
}
