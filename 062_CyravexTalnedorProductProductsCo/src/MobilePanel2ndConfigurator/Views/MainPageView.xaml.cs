using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.Views
{
    /// <summary>
    /// Shows a MainPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class MainPageView : UserControl
    {
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
