using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.Views
{
    /// <summary>
    /// The global settings: the load feeder and the values every device of the plant shares.
    /// </summary>
    public partial class GlobalSettingsPageView : UserControl
    {
        public GlobalSettingsPageView()
        {
            InitializeComponent();
        }
    }
}
