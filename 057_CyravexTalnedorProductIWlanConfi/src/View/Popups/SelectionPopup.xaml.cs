using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups
{
    /// <summary>
    /// Shows the composition of a selection popup view model under its header.
    /// </summary>
    public partial class SelectionPopup : PopupControl
    {
        public SelectionPopup()
        {
            InitializeComponent();
        }
    }
}
