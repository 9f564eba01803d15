using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views.Popups
{
    /// <summary>
    /// Edits a group's name, editor and notice (EditGroupViewModel).
    /// </summary>
    public partial class EditGroupView : PopupControl
    {
        public EditGroupView()
        {
            InitializeComponent();
        }
    }
}
