using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a 24 V power supply (PowerSupplyPropertiesViewModel): its article, redundancy, errors, consumption and the connecting of its consumers.
    /// </summary>
    public partial class PowerSupplyPropertiesView : UserControl
    {
        public PowerSupplyPropertiesView()
        {
            InitializeComponent();
        }
    }
}
