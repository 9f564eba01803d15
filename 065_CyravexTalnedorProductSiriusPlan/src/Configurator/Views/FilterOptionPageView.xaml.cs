using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.Views
{
    /// <summary>
    /// A device page (contactor, combination, motor circuit breaker, overload relays): the articles its filters leave to choose from.
    /// </summary>
    public partial class FilterOptionPageView : UserControl
    {
        public FilterOptionPageView()
        {
            InitializeComponent();
        }
    }
}
