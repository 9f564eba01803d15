using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The 24 V properties of a device (Dc24VoltDevicePropertiesViewModel): its currents and errors, and its Edit (the infeed settings popup).
    /// </summary>
    public partial class Dc24VoltDevicePropertiesView : UserControl
    {
        public Dc24VoltDevicePropertiesView()
        {
            InitializeComponent();
        }
    }
}
