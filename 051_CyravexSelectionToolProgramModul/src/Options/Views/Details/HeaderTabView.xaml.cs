using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views.Details
{
    /// <summary>
    /// An options page that carries only its header (tutorials, editions).
    /// </summary>
    public partial class HeaderTabView : UserControl
    {
        public HeaderTabView()
        {
            InitializeComponent();
        }
    }
}
