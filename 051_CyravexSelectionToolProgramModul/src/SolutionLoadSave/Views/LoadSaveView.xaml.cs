using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.Views
{
    /// <summary>
    /// The load/save module (MasterViewModel): project type and name, recent projects and the commands.
    /// </summary>
    public partial class LoadSaveView : UserControl
    {
        public LoadSaveView()
        {
            InitializeComponent();
        }
    }
}
