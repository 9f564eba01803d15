using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The general page of an edition (GeneralViewModel).
    /// </summary>
    public partial class GeneralView : UserControl
    {
        public GeneralView()
        {
            InitializeComponent();
        }
    }
}
