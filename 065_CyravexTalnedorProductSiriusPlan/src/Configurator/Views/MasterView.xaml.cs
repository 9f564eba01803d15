using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.Views
{
    /// <summary>
    /// The configurator: its pages to choose from, the chosen page, the edit area and the popups the core opens.
    /// </summary>
    public partial class MasterView : UserControl
    {
        public MasterView()
        {
            InitializeComponent();
        }
    }
}
