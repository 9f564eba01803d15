/*
 * Code-behind for the rules popup control; its constructor only loads the XAML through
 * InitializeComponent.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Views
{
    public partial class RulesPopup : PopupControl
    {
        #region Constructors

        public RulesPopup()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
