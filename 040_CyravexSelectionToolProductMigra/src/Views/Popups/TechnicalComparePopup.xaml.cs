using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Popups
{
    /// <summary>
    /// Shows the technical compare area of a technical compare wrapper view model.
    /// </summary>
    public partial class TechnicalComparePopup : PopupControl
    {
        public TechnicalComparePopup()
        {
            InitializeComponent();
        }
    }
}
