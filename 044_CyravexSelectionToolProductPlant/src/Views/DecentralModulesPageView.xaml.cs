using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// A decentral modules page of the plant configurator (DecentralModulesPageViewModel): its options, units and the command that adds one.
    /// </summary>
    public partial class DecentralModulesPageView : UserControl
    {
        public DecentralModulesPageView()
        {
            InitializeComponent();
        }
    }
}
