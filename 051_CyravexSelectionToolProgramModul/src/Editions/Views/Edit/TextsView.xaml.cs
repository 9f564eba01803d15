using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The texts page of an edition (TextsViewModel).
    /// </summary>
    public partial class TextsView : UserControl
    {
        public TextsView()
        {
            InitializeComponent();
        }
    }
}
