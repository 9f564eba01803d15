using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.EnvironmentDebugger.Views
{
    /// <summary>
    /// The environment debugger dialog (MasterViewModel): the environment entries and a Close button.
    /// </summary>
    public partial class MasterWindow : Window
    {
        public MasterWindow()
        {
            InitializeComponent();
        }
    }
}
