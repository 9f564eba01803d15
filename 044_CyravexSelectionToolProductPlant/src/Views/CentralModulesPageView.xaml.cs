using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of CentralModulesPageViewModel.
    /// </summary>
    public partial class CentralModulesPageView : UserControl
    {
        public CentralModulesPageView()
        {
            InitializeComponent();
        }
    }
}
