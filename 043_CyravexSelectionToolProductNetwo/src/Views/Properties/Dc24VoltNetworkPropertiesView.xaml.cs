using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a 24 V network (Dc24VoltNetworkPropertiesViewModel): its power supply, required currents and errors.
    /// </summary>
    public partial class Dc24VoltNetworkPropertiesView : UserControl
    {
        public Dc24VoltNetworkPropertiesView()
        {
            InitializeComponent();
        }
    }
}
