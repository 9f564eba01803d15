using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a SystemPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class SystemPageView : UserControl
    {
        public SystemPageView()
        {
            InitializeComponent();
        }
    }
}
