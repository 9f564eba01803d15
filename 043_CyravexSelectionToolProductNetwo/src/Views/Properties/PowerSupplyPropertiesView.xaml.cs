using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a 24 V power supply (PowerSupplyPropertiesViewModel): its article, redundancy, errors, consumption, its Edit (the power supply popup) and the connecting of its consumers.
    /// </summary>
    public partial class PowerSupplyPropertiesView : UserControl
    {
        public PowerSupplyPropertiesView()
        {
            InitializeComponent();
        }
    }
}
