using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The articles page of an edition (ArticlesViewModel).
    /// </summary>
    public partial class ArticlesView : UserControl
    {
        public ArticlesView()
        {
            InitializeComponent();
        }
    }
}
