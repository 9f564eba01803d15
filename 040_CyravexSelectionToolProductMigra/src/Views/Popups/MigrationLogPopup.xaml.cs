using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Popups
{
    /// <summary>
    /// Shows the name of the written migration log, which opens the log when clicked.
    /// </summary>
    public partial class MigrationLogPopup : PopupControl
    {
        public MigrationLogPopup()
        {
            InitializeComponent();
        }
    }
}
