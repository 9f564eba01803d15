using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.Views
{
    /// <summary>
    /// The main page: the rack with its slots (a slot is chosen, edited in the module chooser or cleared) and the loose accessories.
    /// </summary>
    public partial class MainPageView : UserControl
    {
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
