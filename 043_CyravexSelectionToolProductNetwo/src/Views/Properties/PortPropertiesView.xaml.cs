using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a port (PortPropertiesViewModel): its device, name and interface.
    /// </summary>
    public partial class PortPropertiesView : UserControl
    {
        public PortPropertiesView()
        {
            InitializeComponent();
        }
    }
}
