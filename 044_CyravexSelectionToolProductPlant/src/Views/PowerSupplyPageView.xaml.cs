using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The power supply page of the plant configurator (PowerSupplyPageViewModel): its options.
    /// </summary>
    public partial class PowerSupplyPageView : UserControl
    {
        public PowerSupplyPageView()
        {
            InitializeComponent();
        }
    }
}
