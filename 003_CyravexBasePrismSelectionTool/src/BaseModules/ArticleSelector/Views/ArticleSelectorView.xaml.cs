using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Views
{
    /// <summary>
    /// The article selector: the catalog tree with its search, the selected article's information
    /// and quantity, and the articles chosen for the device.
    /// </summary>
    public partial class ArticleSelectorView : UserControl
    {
        public ArticleSelectorView()
        {
            InitializeComponent();
        }
    }
}
