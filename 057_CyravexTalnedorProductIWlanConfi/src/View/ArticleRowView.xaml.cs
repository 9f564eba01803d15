using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View
{
    /// <summary>
    /// Shows a ArticleRowViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ArticleRowView : UserControl
    {
        public ArticleRowView()
        {
            InitializeComponent();
        }
    }
}
