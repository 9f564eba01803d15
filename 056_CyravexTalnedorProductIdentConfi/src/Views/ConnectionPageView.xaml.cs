using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a ConnectionPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ConnectionPageView : UserControl
    {
        public ConnectionPageView()
        {
            InitializeComponent();
        }
    }
}
