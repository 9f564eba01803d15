using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.Views
{
    /// <summary>
    /// Shows a ArticleViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ArticleView : UserControl
    {
        public ArticleView()
        {
            InitializeComponent();
        }
    }
}
