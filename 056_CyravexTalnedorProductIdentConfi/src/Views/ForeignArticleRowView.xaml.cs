using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a ForeignArticleRowViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class ForeignArticleRowView : UserControl
    {
        public ForeignArticleRowView()
        {
            InitializeComponent();
        }
    }
}
