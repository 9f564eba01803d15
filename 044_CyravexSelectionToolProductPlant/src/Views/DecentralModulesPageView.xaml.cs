using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of DecentralModulesPageViewModel.
    /// </summary>
    public partial class DecentralModulesPageView : UserControl
    {
        public DecentralModulesPageView()
        {
            InitializeComponent();
        }
    }
}
