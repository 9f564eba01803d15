using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views.Details
{
    /// <summary>
    /// An options page that shows a presenter of 003 (feedback, informations).
    /// </summary>
    public partial class PresenterTabView : UserControl
    {
        public PresenterTabView()
        {
            InitializeComponent();
        }
    }
}
