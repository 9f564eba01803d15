using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.Views
{
    /// <summary>
    /// Shows the options and the visible articles of a module choosing step under its title.
    /// </summary>
    public partial class ChooseModuleView : PopupControl
    {
        public ChooseModuleView()
        {
            InitializeComponent();
        }
    }
}
