using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views.Popups
{
    /// <summary>
    /// Shows the module row of an article chooser view model under the header of its module scope.
    /// </summary>
    public partial class ArticleChooserPopupView : PopupControl
    {
        public ArticleChooserPopupView()
        {
            InitializeComponent();
        }
    }
}
