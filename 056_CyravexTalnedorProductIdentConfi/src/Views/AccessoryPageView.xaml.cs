using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a AccessoryPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class AccessoryPageView : UserControl
    {
        public AccessoryPageView()
        {
            InitializeComponent();
        }
    }
}
