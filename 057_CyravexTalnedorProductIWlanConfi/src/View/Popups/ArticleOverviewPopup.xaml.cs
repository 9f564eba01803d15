using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Lists the preview articles of an article overview popup view model.
    /// </summary>
    public partial class ArticleOverviewPopup : PopupControl
    {
        public ArticleOverviewPopup()
        {
            InitializeComponent();
        }
    }
}
