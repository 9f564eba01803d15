using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The plant configurator (PlantConfiguratorMainViewModel): its pages and the selected page.
    /// </summary>
    public partial class PlantConfiguratorMainView : UserControl
    {
        public PlantConfiguratorMainView()
        {
            InitializeComponent();
        }
    }
}
