using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a ArticleListViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ArticleListView : UserControl
    {
        public ArticleListView()
        {
            InitializeComponent();
        }
    }
}
