using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a PropertiesPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class PropertiesPageView : UserControl
    {
        public PropertiesPageView()
        {
            InitializeComponent();
        }
    }
}
