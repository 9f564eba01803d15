using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.Views
{
    /// <summary>
    /// The selectivity page: current distribution, monitoring and the selectivity modules of the device.
    /// </summary>
    public partial class SelectivityPageView : UserControl
    {
        public SelectivityPageView()
        {
            InitializeComponent();
        }
    }
}
