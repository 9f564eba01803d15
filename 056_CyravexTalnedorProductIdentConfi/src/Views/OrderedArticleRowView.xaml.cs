using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a OrderedArticleRowViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class OrderedArticleRowView : UserControl
    {
        public OrderedArticleRowView()
        {
            InitializeComponent();
        }
    }
}
