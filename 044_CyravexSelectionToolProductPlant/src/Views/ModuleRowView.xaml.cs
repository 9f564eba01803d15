using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// A module row of the plant (ModuleRowViewModel): scope, type, connection, article, temperature and count.
    /// </summary>
    public partial class ModuleRowView : UserControl
    {
        public ModuleRowView()
        {
            InitializeComponent();
        }
    }
}
