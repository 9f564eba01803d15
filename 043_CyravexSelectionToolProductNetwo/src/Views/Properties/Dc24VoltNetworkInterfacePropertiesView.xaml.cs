using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a 24 V interface (Dc24VoltNetworkInterfacePropertiesViewModel): its article and interface type.
    /// </summary>
    public partial class Dc24VoltNetworkInterfacePropertiesView : UserControl
    {
        public Dc24VoltNetworkInterfacePropertiesView()
        {
            InitializeComponent();
        }
    }
}
