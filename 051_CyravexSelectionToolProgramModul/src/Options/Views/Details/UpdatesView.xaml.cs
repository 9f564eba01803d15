using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views.Details
{
    /// <summary>
    /// The updates options page (UpdatesViewModel).
    /// </summary>
    public partial class UpdatesView : UserControl
    {
        public UpdatesView()
        {
            InitializeComponent();
        }
    }
}
