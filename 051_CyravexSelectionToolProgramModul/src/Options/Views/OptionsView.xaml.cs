using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Options.Views
{
    /// <summary>
    /// The options module (MasterViewModel): its tab pages.
    /// </summary>
    public partial class OptionsView : UserControl
    {
        public OptionsView()
        {
            InitializeComponent();
        }
    }
}
