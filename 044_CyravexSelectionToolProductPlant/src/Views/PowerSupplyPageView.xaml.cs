using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of PowerSupplyPageViewModel.
    /// </summary>
    public partial class PowerSupplyPageView : UserControl
    {
        public PowerSupplyPageView()
        {
            InitializeComponent();
        }
    }
}
