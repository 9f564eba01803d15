using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A port in the network diagram (PortViewModel): selects it; a port dragged onto another connects them.
    /// </summary>
    public partial class PortView : UserControl
    {
        public PortView()
        {
            InitializeComponent();
        }
    }
}
