using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.DefaultModule.Views
{
    /// <summary>
    /// The module shown while no other is chosen (DefaultModuleViewModel): its name and description.
    /// </summary>
    public partial class DefaultModuleView : UserControl
    {
        public DefaultModuleView()
        {
            InitializeComponent();
        }
    }
}
