using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views.Details
{
    /// <summary>
    /// The general options page (GeneralViewModel).
    /// </summary>
    public partial class GeneralView : UserControl
    {
        public GeneralView()
        {
            InitializeComponent();
        }
    }
}
