using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Popups
{
    /// <summary>
    /// Shows the migration areas of the migration wizard's master view model, the selected one
    /// beside the list, with its OK and Cancel commands.
    /// </summary>
    public partial class MigrationWizardPopup : PopupControl
    {
        public MigrationWizardPopup()
        {
            InitializeComponent();
        }
    }
}
