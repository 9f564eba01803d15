using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views
{
    /// <summary>
    /// The options popup (PopupWrapperViewModel): one tab per options page of the options view model.
    /// </summary>
    public partial class OptionsPopup : PopupControl
    {
        public OptionsPopup()
        {
            InitializeComponent();
        }
    }
}
