using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of ModuleRowViewModel.
    /// </summary>
    public partial class ModuleRowView : UserControl
    {
        public ModuleRowView()
        {
            InitializeComponent();
        }
    }
}
