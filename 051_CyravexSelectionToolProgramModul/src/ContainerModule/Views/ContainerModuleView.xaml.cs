using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.ContainerModule.Views
{
    /// <summary>
    /// The container module (ContainerModuleViewModel): the application module it holds.
    /// </summary>
    public partial class ContainerModuleView : UserControl
    {
        public ContainerModuleView()
        {
            InitializeComponent();
        }
    }
}
