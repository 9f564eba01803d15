using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The modules page of an edition (ModulesViewModel): the modules it hides.
    /// </summary>
    public partial class ModulesView : UserControl
    {
        public ModulesView()
        {
            InitializeComponent();
        }
    }
}
