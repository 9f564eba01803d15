using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The central modules page of the plant configurator (CentralModulesPageViewModel): front plug, panel and the module rows.
    /// </summary>
    public partial class CentralModulesPageView : UserControl
    {
        public CentralModulesPageView()
        {
            InitializeComponent();
        }
    }
}
