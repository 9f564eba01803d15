using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.Views
{
    /// <summary>
    /// The redundancy page: whether the device uses redundancy, and its redundancy module with their count.
    /// </summary>
    public partial class RedundancyPageView : UserControl
    {
        public RedundancyPageView()
        {
            InitializeComponent();
        }
    }
}
