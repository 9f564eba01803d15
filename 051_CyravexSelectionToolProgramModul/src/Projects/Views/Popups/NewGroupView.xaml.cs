using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views.Popups
{
    /// <summary>
    /// Names a new group (NewGroupViewModel).
    /// </summary>
    public partial class NewGroupView : PopupControl
    {
        public NewGroupView()
        {
            InitializeComponent();
        }
    }
}
