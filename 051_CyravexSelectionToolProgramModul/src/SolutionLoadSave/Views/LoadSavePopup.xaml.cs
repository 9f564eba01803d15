using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.Views
{
    /// <summary>
    /// The load and save popup (LoadSavePopupViewModel): the project browser, the name and the open or save button.
    /// </summary>
    public partial class LoadSavePopup : PopupControl
    {
        public LoadSavePopup()
        {
            InitializeComponent();
        }
    }
}
