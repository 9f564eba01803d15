using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Popups
{
    /// <summary>
    /// The power supply popup (PowerSupplyPopupViewModel): the settings and the catalogue the supply is chosen from, applied or cancelled.
    /// </summary>
    public partial class PowerSupplyPopupView : UserControl
    {
        public PowerSupplyPopupView()
        {
            InitializeComponent();
        }
    }
}
