using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a ForeignArticleListViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ForeignArticleListView : UserControl
    {
        public ForeignArticleListView()
        {
            InitializeComponent();
        }
    }
}
